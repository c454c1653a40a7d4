using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Norvator.Common.UI.Controls
{
    /// <summary>
    /// Button that, while IsMeter is set, paints itself as a meter like MeterControl: a border and
    /// a bar filled from Minimum up to Value, with the text on top.
    /// </summary>
    public class MeterButton : Button
    {
        double minimum, maximum, value;
        Color? _displayColor;
        int borderW = 2;
        bool isMeter = true;

        public bool IsMeter
        {
            get
            {
                return isMeter;
            }
            set
            {
                if (isMeter != value)
                {
                    isMeter = value;
                    Invalidate();
                }
            }
        }

        public double Minimum
        {
            get
            {
                return minimum;
            }
            set
            {
                if (minimum != value)
                {
                    minimum = value;
                    Invalidate();
                }
            }
        }

        public double Maximum
        {
            get
            {
                return maximum;
            }
            set
            {
                if (maximum != value)
                {
                    maximum = value;
                    Invalidate();
                }
            }
        }

        public double Value
        {
            get
            {
                return value;
            }
            set
            {
                if (this.value != value)
                {
                    this.value = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Overrides ForeColor for the border and the bar when set.
        /// </summary>
        public Color? DisplayColor
        {
            get
            {
                return _displayColor;
            }
            set
            {
                if (_displayColor != value)
                {
                    _displayColor = value;
                    Invalidate();
                }
            }
        }

        public int BorderW
        {
            get
            {
                return borderW;
            }
            set
            {
                if (borderW != value)
                {
                    borderW = value;
                    Invalidate();
                }
            }
        }

        protected override void OnPaint(PaintEventArgs pevent)
        {
            if (!IsMeter)
            {
                base.OnPaint(pevent);
                return;
            }

            var g = pevent.Graphics;
            var meterColor = DisplayColor ?? ForeColor;
            var inner = Rectangle.FromLTRB(borderW, borderW, Width - borderW, Height - borderW);
            // Same fraction as MeterControl; the bar is drawn only above the minimum, so an empty
            // range (minimum equal to maximum) paints no bar.
            var valueW = inner.Width * (value - minimum) / (maximum - minimum);
            var bar = Rectangle.Empty;
            if (value > minimum)
            {
                bar = new Rectangle(inner.Left, inner.Top, (int)Math.Ceiling(Math.Min(valueW, inner.Width)), inner.Height);
            }

            using (var b = new SolidBrush(BackColor))
            {
                g.FillRectangle(b, ClientRectangle);
            }
            using (var b = new SolidBrush(meterColor))
            {
                g.FillRectangle(b, bar);
            }
            using (var border = new Pen(meterColor))
            {
                border.Width = borderW;
                border.Alignment = PenAlignment.Inset;
                g.DrawRectangle(border, new Rectangle(0, 0, ClientSize.Width - 1, ClientSize.Height - 1));
            }

            // The text is drawn twice so it stays readable: in ForeColor beside the bar and in
            // BackColor over it.
            var flags = TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.WordBreak | TextFormatFlags.PreserveGraphicsClipping;
            var state = g.Save();
            g.ExcludeClip(bar);
            TextRenderer.DrawText(g, Text, Font, inner, ForeColor, flags);
            g.Restore(state);
            g.IntersectClip(bar);
            TextRenderer.DrawText(g, Text, Font, inner, BackColor, flags);
        }
    }
}
