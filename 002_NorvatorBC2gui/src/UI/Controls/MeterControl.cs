/*
 * Draws a horizontal bar meter: a fill proportional to Value between Minimum and Maximum, the rest
 * in BackColor, a border, and then each added MeterIndicator on top. Each setter invalidates the
 * control only when its value actually changes, so all drawing happens in OnPaint. The border and
 * the fill share one colour, which is DisplayColor when set and ForeColor otherwise. Indicators
 * are drawn last, in the order they were added, so they sit over the bar.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Norvator.Common.UI.Controls.Meter;

namespace Norvator.BC2gui.UI.Controls
{
    public class MeterControl : Control
    {
        public MeterControl()
        {
            InitializeComponent();
        }

        List<MeterIndicator> indicators = new List<MeterIndicator>();
        /// <summary>
        /// Returns a copy as an array, so callers enumerating it are unaffected by later
        /// AddIndicator or ClearIndicators calls.
        /// </summary>
        public IEnumerable<MeterIndicator> Indicators => indicators.ToArray();
        public void AddIndicator(MeterIndicator i)
        {
            indicators.Add(i);
        }

        /// <summary>
        /// Border thickness in pixels; every drawn area is inset by this on each side.
        /// </summary>
        int borderW = 2;

        private double minimum;
        public double Minimum
        {
            get { return minimum; }
            set
            {
                if (minimum != value)
                {
                    minimum = value;
                    Invalidate();
                }
            }
        }

        private double maximum;
        public double Maximum
        {
            get { return maximum; }
            set
            {
                if (maximum != value)
                {
                    maximum = value;
                    Invalidate();
                }
            }
        }

        private double value;
        public double Value
        {
            get => value;
            set
            {
                if (this.value != value)
                {
                    this.value = value;
                    Invalidate();
                }
            }
        }

        private Color? _displayColor;

        public Color? DisplayColor
        {
            get => _displayColor;
            internal set
            {
                if (_displayColor != value)
                {
                    _displayColor = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Raises the <see cref="E:System.Windows.Forms.Control.Paint" /> event.
        /// </summary>
        /// <param name="pe">A <see cref="T:System.Windows.Forms.PaintEventArgs" /> that contains the event data.</param>
        protected override void OnPaint(PaintEventArgs pe)
        {
            var g = pe.Graphics;

            var w = ClientSize.Width - borderW * 2;

            // Fill width in pixels. Example: ClientSize.Width 104 gives w 100; with minimum 0,
            // maximum 50 and value 20, p = 100*20/50 = 40.
            var p = w * (value - minimum) / (maximum - minimum);

            // The background is painted from the floored fill edge rightwards, and only while
            // value is below maximum.
            if (value < maximum)
            {
                using (var b = new SolidBrush(BackColor))
                    g.FillRectangle(b,
                        Rectangle.FromLTRB( // client rectangle
                        (int)System.Math.Floor(p) + borderW, // right side of OK indicator
                        borderW, // top
                        w - borderW, // right, leaving enough space for the border
                        Height - borderW)); // visible height minus room for the border

            }
            var lc = ForeColor;
            // The same colour is used for both the border and the filled part.
            if (DisplayColor != null)
                lc = DisplayColor.Value;

            using (var p2 = new Pen(lc))
            {
                p2.Width = borderW;
                // Inset keeps the pen stroke inside the client rectangle instead of straddling its
                // edge.
                p2.Alignment = PenAlignment.Inset;
                g.DrawRectangle(p2,
                    new Rectangle(
                        ClientRectangle.X,
                        ClientRectangle.Y,
                        ClientRectangle.Width,
                        ClientRectangle.Height));
            }
            // The fill ends at the ceiling of p and the background starts at its floor, so the two
            // overlap rather than leave a gap, and the fill, drawn second, covers the overlap.
            // Example: for p = 40.3, the background starts at x = 42 and the fill ends at x = 43.
            if (value > minimum)
            {
                using (var b = new SolidBrush(lc))
                    g.FillRectangle(b,
                        Rectangle.FromLTRB(borderW, borderW,
                        (int)System.Math.Ceiling(p) + borderW,
                        Height - borderW));
            }

            // Each indicator gets the inner rectangle and the range, so it can map its position
            // onto the same scale as the bar.
            foreach (var indicator in indicators)
                indicator.Draw(g,
                    Rectangle.FromLTRB(borderW, borderW, Width - borderW, Height - borderW),
                    minimum, maximum);
        }

        #region Component Designer generated code

        private IContainer components;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The components container is disposed only on explicit disposal, not during
            // finalization.
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        void InitializeComponent()
        {
            components = new Container();
        }
        #endregion

        /// <summary>
        /// Does not call Invalidate, so the removal shows only on the next repaint.
        /// </summary>
        internal void ClearIndicators()
        {
            indicators.Clear();
        }
    }
}
