/*
 * Callback signature for theme changes, passing ThemeChangeEventArgs to handlers.
 */
namespace Norvator.Common.UI.Themes
{
    public delegate void ThemeChange(object sender, ThemeChangeEventArgs e);
}
