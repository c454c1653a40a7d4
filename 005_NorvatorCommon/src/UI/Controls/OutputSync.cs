/*
 * Callback signature for output sync events, passing OutputControlSyncEventArgs to handlers.
 */
namespace Norvator.Common.UI.Controls
{
    public delegate void OutputSync(object sender, OutputControlSyncEventArgs e);
}
