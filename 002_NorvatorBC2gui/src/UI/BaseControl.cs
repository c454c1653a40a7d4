using Norvator.Common.UI.Themes;
using System.Windows.Forms;

namespace Norvator.BC2gui.UI
{
    public class BaseControl : UserControl, IThemeable
    {
        public bool ThemeExempt { get; set; }

        public BaseControl()
        {
        }

        /// <summary>
        /// Derived controls that hold themed children override this and pass the theme on.
        /// </summary>
        public virtual void ApplyTheme(Theme theme)
        {
            if (ThemeExempt)
            {
                return;
            }

            ForeColor = theme.ForeColor;
            BackColor = theme.BackColor;
        }
    }
}
