/*
 * Callback signature for transfer speed changes, passing TransferSpeedChangedEventArgs to
 * handlers.
 */
namespace Norvator.Common.Utils
{
    public delegate void TransferSpeedChanged(object sender, TransferSpeedChangedEventArgs e);
}
