using Norvator.Common.Comm;
using Norvator.Common.Data;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Norvator.Common.UI.Controls
{
    /// <summary>
    /// Small dot on a pump tile for one way of reaching the pump. It stays hidden until the pump
    /// has been heard on that link; after that it is green while the link is present and blinks
    /// red while it is missing.
    /// </summary>
    public class PumpConnectionIcon : Control
    {
        /// <summary>
        /// A pump not heard on the radio for this long counts as missing there, the same span the
        /// radio module uses for recent traffic.
        /// </summary>
        private const int RADIO_RECENT_SECONDS = 60;

        public enum IconType
        {
            Radio,
            Cellular,
            Satellite,
            Internet
        }

        public enum IconDrawBehaviour
        {
            GreenPresentRedMissing
        }

        private Pump pump;
        private bool present;
        private bool blink;

        public PumpConnectionIcon()
        {
            DoubleBuffered = true;
        }

        public IconType IconMode { get; set; }

        public IconDrawBehaviour DrawBehaviour { get; set; }

        [DefaultValue(null)]
        public Pump Pump
        {
            get { return pump; }
            set
            {
                pump = value;
                UpdateState();
            }
        }

        /// <summary>
        /// Called on the shared blink tick (UI thread); it also picks up the pump's latest state,
        /// which changes on the communication thread.
        /// </summary>
        public void Blink()
        {
            blink = !blink;
            UpdateState();
            if (!present)
            {
                Invalidate();
            }
        }

        private bool IsPresent()
        {
            switch (IconMode)
            {
                case IconType.Radio:
                    return (DateTimeOffset.UtcNow - pump.TimeLastReceivedRadioData).TotalSeconds < RADIO_RECENT_SECONDS && !pump.CommRadioOutOfRange;
                case IconType.Cellular:
                    return pump.CellStatus == Cell_State.Home || pump.CellStatus == Cell_State.Roaming;
                case IconType.Satellite:
                    return pump.SatelliteStatus == Satellite_State.Active;
                case IconType.Internet:
                    return pump.CellServer;
            }
            return false;
        }

        private void UpdateState()
        {
            if (pump == null)
            {
                return;
            }

            bool value = IsPresent();
            if (present != value)
            {
                present = value;
                Invalidate();
            }
            // Once heard on the link, the icon stays so that a lost link shows red.
            if (present && !Visible)
            {
                Visible = true;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            if (!present && blink)
            {
                return;
            }

            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            using (Brush brush = new SolidBrush(present ? Color.LimeGreen : Color.Red))
            {
                e.Graphics.FillEllipse(brush, 1, 1, ClientSize.Width - 3, ClientSize.Height - 3);
            }
        }
    }
}
