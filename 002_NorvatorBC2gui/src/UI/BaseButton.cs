/*
 * A Button whose colours come from a Theme. ApplyTheme first raises OnThemeChange, where a
 * subscriber can set Override to skip the default. ThemeExempt also skips it. Otherwise the
 * theme's fore and back colours are copied.
 */
using Norvator.Common.UI.Themes;
using System.Windows.Forms;

namespace Norvator.BC2gui.UI
{
    public class BaseButton : Button, IThemeable
    {
        public bool ThemeExempt { get; set; }
        public event ThemeChange OnThemeChange = (a, b) => { };

        public BaseButton()
        {
        }

        public virtual void ApplyTheme(Theme theme)
        {
            ThemeChangeEventArgs e = new ThemeChangeEventArgs
            {
                Theme = theme
            };

            OnThemeChange(this, e);

            if (e.Override)
            {
                return;
            }

            if (ThemeExempt)
            {
                return;
            }

            ForeColor = theme.ForeColor;
            BackColor = theme.BackColor;
        }
    }
}
