using Norvator.Common.Data;
using Norvator.Common.UI.Themes;
using Norvator.Common.Utils;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Norvator.BC2gui.UI.Controls
{
    /// <summary>
    /// One value of a pump: its name on the left, the value and units on the right, in the colour
    /// of the display rule that applies. Values in warning or danger blink when the configuration
    /// asks for it.
    /// </summary>
    public class ValueLabel : Control, IThemeable
    {
        private readonly DataPoint dataPoint;
        private Theme theme = ThemeCollection.CurrentTheme;
        private float? estimate;

        public bool ThemeExempt { get; set; }

        public ValueLabel(DataPoint dp, Pump pump)
        {
            this.dataPoint = dp;

            DoubleBuffered = true;
            Font = new Font("Segoe UI", 11.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            Size = new Size(200, 24);

            dp.OnDataPointValueChanged += (s, e) => RefreshValue();
            dp.OnDataPointConditionsChanged += (s, e) => RefreshValue();
            dp.OnDataPointEstimatedValueChanged += (s, e) =>
            {
                estimate = e.Value;
                RefreshValue();
            };
            Program.OnBlink += (s, e) => Invalidate();
        }

        /// <summary>
        /// Values arrive on the communication thread; the repaint is queued onto the UI thread. A
        /// label without a window (not shown yet, or closed with the program) has nothing to repaint.
        /// </summary>
        private void RefreshValue()
        {
            if (!IsHandleCreated)
                return;
            if (InvokeRequired)
            {
                try
                {
                    BeginInvoke(new MethodInvoker(Invalidate));
                }
                catch (InvalidOperationException)
                {
                    // The UI thread destroyed the window after the check above.
                }
                return;
            }
            Invalidate();
        }

        public void ApplyTheme(Theme theme)
        {
            if (ThemeExempt)
                return;

            this.theme = theme;
            Invalidate();
        }

        /// <summary>
        /// The estimate replaces the last received value while extrapolation runs; "---" stands
        /// for no meaningful value.
        /// </summary>
        internal string ValueText
        {
            get
            {
                float? value = dataPoint.ExtrapolationActive && estimate != null ? estimate : dataPoint.Value;
                if (value == null)
                    return "---";
                return (dataPoint.FormatValue(value.Value) + " " + dataPoint.Units.GetDescription()).Trim();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            Color back = theme.ValueBoxBackColor;
            Color fore = theme.ValueBoxForeColor;
            if (dataPoint.EvaluateRules(out DisplayRule rule))
            {
                fore = theme.MetricValues[rule.Condition.State];
                // Blinking swaps the colours on every other tick.
                if (Program.Pumps.BlinkValues && rule.Condition.State >= DisplayConditionState.Warning && Program.Blink)
                {
                    Color swap = back;
                    back = fore;
                    fore = swap;
                }
            }

            e.Graphics.Clear(back);
            Rectangle bounds = new Rectangle(3, 0, ClientSize.Width - 6, ClientSize.Height);
            TextRenderer.DrawText(e.Graphics, dataPoint.ID.GetDescription(), Font, bounds, fore,
                TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
            TextRenderer.DrawText(e.Graphics, ValueText, Font, bounds, fore,
                TextFormatFlags.Right | TextFormatFlags.VerticalCenter);
        }
    }
}
