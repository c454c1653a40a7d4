/*
 * Callback signature for requests to open the extended output dialog.
 */
namespace Norvator.Common.UI.Controls
{
    public delegate void ExtendedOutputDialogRequested(object sender, ExtendedOutputDialogRequestedEventArgs e);
}
