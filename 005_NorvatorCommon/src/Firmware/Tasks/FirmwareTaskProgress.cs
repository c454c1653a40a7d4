/*
 * Callback signature for firmware task progress, passing FirmwareTaskProgressEventArgs to
 * handlers.
 */
namespace Norvator.Common.Firmware.Tasks
{
    public delegate void FirmwareTaskProgress(object sender, FirmwareTaskProgressEventArgs args);
}
