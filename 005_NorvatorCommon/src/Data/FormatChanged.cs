/*
 * Callback signature for format-changed events, passing DynamicDataFormatChangedEventArgs to
 * handlers.
 */
namespace Norvator.Common.Data
{
    public delegate void FormatChanged(object sender, DynamicDataFormatChangedEventArgs e);
}
