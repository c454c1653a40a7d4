using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Norvator.Common.UI.Themes;

namespace Norvator.Common.UI.Forms
{
    /// <summary>
    /// Borderless dialog base that paints a thin frame in BorderColor along its edge.
    /// </summary>
    public class ShadowForm : Form
    {
        private const int BorderWidth = 2;

        private Color borderColor = Color.Black;

        public ShadowForm()
        {
            FormBorderStyle = FormBorderStyle.None;
            // The frame follows the edge, so every resize repaints the whole form.
            ResizeRedraw = true;
        }

        public Color BorderColor
        {
            get
            {
                return borderColor;
            }
            set
            {
                if (borderColor != value)
                {
                    borderColor = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Colours a dialog from the theme: the frame in border, the body in the dialog colours and
        /// the given buttons in the main colours.
        /// </summary>
        protected void SetDialogColors(Theme theme, Color border, params Button[] buttons)
        {
            BorderColor = border;
            BackColor = theme.DialogBackColor;
            ForeColor = theme.DialogForeColor;
            foreach (Button button in buttons)
            {
                button.ForeColor = theme.ForeColor;
                button.BackColor = theme.BackColor;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            using (var pen = new Pen(borderColor, BorderWidth))
            {
                pen.Alignment = PenAlignment.Inset;
                e.Graphics.DrawRectangle(pen, 0, 0, ClientSize.Width - 1, ClientSize.Height - 1);
            }
        }
    }
}
