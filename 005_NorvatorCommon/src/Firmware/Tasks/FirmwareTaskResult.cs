/*
 * Callback signature for firmware task results, passing FirmwareTaskResultEventArgs to handlers.
 */
namespace Norvator.Common.Firmware.Tasks
{
    public delegate void FirmwareTaskResult(object sender, FirmwareTaskResultEventArgs args);
}
