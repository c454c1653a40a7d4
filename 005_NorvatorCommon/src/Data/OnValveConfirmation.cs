/*
 * Callback signature for valve confirmation events, passing ValveConfirmationEventArgs to
 * handlers.
 */
namespace Norvator.Common.Data
{
    public delegate void OnValveConfirmation(object sender, ValveConfirmationEventArgs e);
}
