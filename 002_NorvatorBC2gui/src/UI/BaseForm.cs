/*
 * A borderless Form without caption buttons, with a fixed Segoe UI font by default, whose colours
 * come from a Theme unless ThemeExempt is set.
 */
using System.Windows.Forms;

using Norvator.Common.UI.Themes;
using System.Drawing;
using Norvator.Common.Errors;
using Norvator.Common.UI;
using Norvator.Common.UI.Forms;

namespace Norvator.BC2gui.UI
{
    public class BaseForm : Form, IThemeable
    {
        Font font = new Font("Segoe UI", 9.75f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));

        /// <summary>
        /// Returns the stored field instead of the inherited font, so the form keeps Segoe UI
        /// unless this property is set.
        /// </summary>
        public override Font Font
        {
            get
            {
                return font;
            }
            set
            {
                font = value;
            }
        }

        /// <summary>
        /// These hide Form's members with read-only fixed values. The constructor copies them to
        /// the base, so each form starts without a border or caption buttons.
        /// </summary>
        public new bool MaximizeBox { get { return false; } }
        public new bool MinimizeBox { get { return false; } }
        public new bool ControlBox { get { return false; } }
        public new FormBorderStyle FormBorderStyle { get { return FormBorderStyle.None; } }

        public BaseForm()
        {
            base.MaximizeBox = MaximizeBox;
            base.MinimizeBox = MinimizeBox;
            base.ControlBox = ControlBox;
            base.FormBorderStyle = FormBorderStyle;
        }

        public bool ThemeExempt { get; set; }

        public void ApplyTheme(Theme theme)
        {
            if (ThemeExempt)
            {
                return;
            }

            ForeColor = theme.ForeColor;
            BackColor = theme.BackColor;
        }

        /// <summary>
        /// Writes straight to the base properties, so the form becomes sizable with buttons while
        /// the hiding properties above still report the fixed values.
        /// </summary>
        public void ConfigForDebug()
        {
            base.MaximizeBox = true;
            base.MinimizeBox = true;
            base.ControlBox = true;
            base.FormBorderStyle = FormBorderStyle.Sizable;
        }
    }
}
