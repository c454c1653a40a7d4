/*
 * Callback signature for firmware log messages, passing FirmwareLogMessageEventArgs to handlers.
 */
namespace Norvator.Common.Firmware.Tasks
{
    public delegate void FirmwareLogMessage(object sender, FirmwareLogMessageEventArgs args);
}
