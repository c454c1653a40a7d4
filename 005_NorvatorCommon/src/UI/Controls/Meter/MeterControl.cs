/*
 * Draws a horizontal bar meter whose filled width is Value's share of the range from Minimum to
 * Maximum, inside a border painted in DisplayColor or, if none is set, ForeColor. The range, value
 * and color setters repaint only when the stored value changes. Each paint fills the unfilled
 * background, draws the border, fills the bar from the left, then lets every MeterIndicator draw
 * over the inner area using the same range.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

namespace Norvator.Common.UI.Controls.Meter
{
    public class MeterControl : Control, IMeter
    {
        /// <summary>
        /// Drawn in insertion order after the bar, so later indicators appear over earlier ones.
        /// </summary>
        List<MeterIndicator> indicators = new List<MeterIndicator>();
        double minimum, maximum, value;
        Color? _displayColor;
        /// <summary>
        /// Border thickness in pixels, also used by OnPaint as the inset of the bar and indicator
        /// area.
        /// </summary>
        int borderW = 2;
        IContainer components;

        public MeterControl()
        {
            InitializeComponent();
        }

        public IEnumerable<MeterIndicator> Indicators
        {
            get
            {
                // Returns a copied snapshot, so callers cannot alter the list except through
                // AddIndicator or ClearIndicators.
                return indicators.ToArray();
            }
        }

        public void AddIndicator(MeterIndicator i)
        {
            indicators.Add(i);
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
                // Comparing first avoids a repaint when the same value is set again.
                if (this.value != value)
                {
                    this.value = value;
                    Invalidate();
                }
            }
        }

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
                }
            }
        }

        protected override void OnPaint(PaintEventArgs pe)
        {
            var g = pe.Graphics;
            // Example: Width 104 and border 2 give clientW 100; with range 0 to 50 and Value 20,
            // valueW is 100 * 20 / 50 = 40.
            var clientW = (double)ClientSize.Width - borderW * 2;
            var valueW = clientW * (value - minimum) / (maximum - minimum);
            if (value < maximum)
            {
                using (var b = new SolidBrush(BackColor))
                {
                    // The background starts at the floor of valueW and the bar ends at its
                    // ceiling, so a fractional edge is covered by the bar painted later; in the
                    // example the background starts at x 42.
                    g.FillRectangle(b, Rectangle.FromLTRB((int)Math.Floor(valueW) + borderW, borderW, (int)clientW - borderW, Height - borderW));
                }
            }

            var meterColor = ForeColor;
            if (DisplayColor.HasValue)
            {
                meterColor = DisplayColor.Value;
            }

            using (var border = new Pen(meterColor))
            {
                border.Width = borderW;
                // Inset keeps the whole pen width inside the rectangle, and the one-pixel
                // reduction allows for DrawRectangle covering its right and bottom edges.
                border.Alignment = PenAlignment.Inset;
                g.DrawRectangle(border, new Rectangle(ClientRectangle.X, ClientRectangle.Y, ClientRectangle.Width - 1, ClientRectangle.Height - 1));
            }

            if (value > minimum)
            {
                using (var b = new SolidBrush(meterColor))
                {
                    // In the example this spans x 2 to 42, over the border's inner edge.
                    g.FillRectangle(b, Rectangle.FromLTRB(borderW, borderW, (int)Math.Ceiling(valueW) + borderW, Height - borderW));
                }
            }

            foreach (var indicator in indicators)
            {
                // Indicators get the range rather than Value, so they place themselves on the
                // bar's scale.
                indicator.Draw(g, Rectangle.FromLTRB(borderW, borderW, Width - borderW, Height - borderW), minimum, maximum);
            }
        }

        public void ClearIndicators()
        {
            indicators.Clear();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
        }
    }
}
