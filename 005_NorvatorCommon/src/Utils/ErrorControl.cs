/*
 * A label that starts hidden, sizes itself to its text with six pixels of padding, and shows black
 * text on a light red background.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Norvator.Common.Utils
{
    /// <summary>
    /// A generic, reusable inline error label.
    /// </summary>
    public class ErrorControl : Label
    {
        public ErrorControl()
        {
            AutoSize = true;
            Padding = new Padding(6);
            Visible = false;
            BackColor = Color.FromArgb(0xff, 0x80, 0x80);
            ForeColor = Color.Black;
        }
    }
}
