/*
 * Defines a delegate type for handlers that take a sender and plain EventArgs, so no extra data is
 * passed.
 */
namespace Norvator.ECConfig.UI.Controls
{
    public delegate void SettingChanged(object sender, System.EventArgs e);
}
