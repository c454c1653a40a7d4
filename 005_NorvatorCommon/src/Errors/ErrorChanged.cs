/*
 * Callback signature for error change events, passing ErrorEventArgs to handlers.
 */
namespace Norvator.Common.Errors
{
    public delegate void ErrorChanged(object sender, ErrorEventArgs e);
}
