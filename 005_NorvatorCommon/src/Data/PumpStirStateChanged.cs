/*
 * Callback signature for pump stir state changes, passing PumpStirStateChangedEventArgs to
 * handlers.
 */
namespace Norvator.Common.Data
{
    public delegate void PumpStirStateChanged(object sender, PumpStirStateChangedEventArgs e);
}
