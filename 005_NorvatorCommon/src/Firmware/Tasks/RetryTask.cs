/*
 * Callback signature for task retry events, passing RetryTaskEventArgs to handlers.
 */
namespace Norvator.Common.Firmware.Tasks
{
    public delegate void RetryTask(object sender, RetryTaskEventArgs args);
}
