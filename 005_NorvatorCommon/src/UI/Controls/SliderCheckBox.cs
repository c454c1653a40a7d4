/*
 * Paints a check box as a two-part toggle: a coloured track fills the client area, a lighter knob
 * covers one half and the state label sits on the other half. OnPaint never calls the base method,
 * so the standard check box glyph and text are not drawn. Brushes are chosen from the Checked and
 * Enabled states.
 */
using System.Windows.Forms;
using System.Drawing;

namespace Norvator.Common.UI.Controls
{
    public class SliderCheckBox : CheckBox
    {
        public string FalseString { get; set; } = "Off";
        public string TrueString { get; set; } = "On";

        protected override void OnPaint(PaintEventArgs pevent)
        {
            int padding = 5;

            // The halves use integer division. With a 100×30 client area and padding 5, both
            // rectangles are 40×20: leftRect starts at x 5 and rightRect at x 55.
            var rightRect = new RectangleF(ClientRectangle.Width / 2 + ClientRectangle.X + padding, padding, ClientRectangle.Width / 2 - padding*2, ClientRectangle.Height - padding*2);
            var leftRect = new RectangleF(padding, padding, ClientRectangle.Width / 2 - padding*2, ClientRectangle.Height - padding*2);
            var stringDrawFormat = new StringFormat {LineAlignment = StringAlignment.Center, Alignment = StringAlignment.Center};

            Brush toggleBrush = SystemBrushes.Highlight;
            Brush fillBrush = SystemBrushes.Window;
            Brush stringBrush = SystemBrushes.Window;

            if (!Checked)
            {
                toggleBrush = SystemBrushes.ControlDark;
                fillBrush = SystemBrushes.ControlLight;
                stringBrush = SystemBrushes.WindowText;
            }
            // The disabled colours are applied last, so they override both the checked and the
            // unchecked colours.
            if (!Enabled)
            {
                toggleBrush = SystemBrushes.Control;
                fillBrush = SystemBrushes.ControlLight;
                stringBrush = SystemBrushes.ControlDark;
            }

            // When checked, the knob sits on the right and TrueString is drawn on the left. When
            // unchecked the layout is mirrored, with FalseString drawn on the right.
            if (Checked)
            {
                pevent.Graphics.FillRectangle(toggleBrush, ClientRectangle);
                pevent.Graphics.FillRectangle(fillBrush, rightRect);

                pevent.Graphics.DrawString(TrueString, Font, stringBrush, leftRect, stringDrawFormat);
            }
            else
            {
                pevent.Graphics.FillRectangle(toggleBrush, ClientRectangle);
                pevent.Graphics.FillRectangle(fillBrush, leftRect);
                pevent.Graphics.DrawString(FalseString, Font, stringBrush, rightRect, stringDrawFormat);
            }
        }
    }
}
