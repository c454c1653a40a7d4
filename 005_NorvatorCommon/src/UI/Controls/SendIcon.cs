using Norvator.Common.Comm;
using Norvator.Common.Properties;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Norvator.Common.UI.Controls
{
    /// <summary>
    /// Shows whether the cell/sat module has messages waiting to go out, stepping through a short
    /// animation on each tick while it does.
    /// </summary>
    public class SendIcon : Control
    {
        private const int FRAMES = 4;

        /// <summary>
        /// -1 while nothing is queued.
        /// </summary>
        private int frame = -1;

        public SendIcon()
        {
            InitializeComponent();
            DoubleBuffered = true;
        }

        public DataDaemon Data { get; set; }

        /// <summary>
        /// Called by the shared animation timer, also before Data is set.
        /// </summary>
        public void AnimationTick()
        {
            if (Data == null || Data.CellSatInfo == null)
            {
                return;
            }

            int next = Data.CellSatInfo.MessageQueueCount > 0 ? (frame + 1) % FRAMES : -1;
            if (next != frame)
            {
                frame = next;
                Invalidate();
            }
        }

        private Bitmap GetImage()
        {
            switch (frame)
            {
                case 0:
                    return Resources.send_progress_0;
                case 1:
                    return Resources.send_progress_1;
                case 2:
                    return Resources.send_progress_2;
                case 3:
                    return Resources.send_progress_3;
                default:
                    return Resources.send_idle;
            }
        }

        protected override void OnPaint(PaintEventArgs pe)
        {
            base.OnPaint(pe);

            using (Image img = GetImage())
            {
                pe.Graphics.DrawImage(img, 0, 0, ClientSize.Width, ClientSize.Height);
            }
        }

        private IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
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
