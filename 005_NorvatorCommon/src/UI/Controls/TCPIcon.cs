/*
 * Shows the internet link to the server as a green, yellow or red image and lists every state for
 * the help summary. Assigning Data subscribes to the TCP module's connection and provisioning
 * events. Both handlers ignore their event data and rerun ComputeMode on the module itself, so the
 * mode reflects the module's current flags whatever order the events arrive in. ComputeMode sets
 * DrawingMode, whose setter invalidates the control, and OnPaint then draws the image for that
 * mode. While connecting, an outside caller toggles Blink to alternate between two yellow images.
 */
using Norvator.Common.Comm;
using Norvator.Common.Comm.EventArgs;
using Norvator.Common.Properties;
using Norvator.Common.Utils;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Norvator.Common.UI.Controls
{
    /// <summary>
    /// Status icon for the internet link to the gateway, driven by events from Data.TCP. It also
    /// supplies one summary item per state for the help summary.
    /// </summary>
    public class TCPIcon : Control, IIconSummarizable
    {
        /// <summary>
        /// The first member is the default mode, shown until the first connection attempt.
        /// </summary>
        private enum DrawMode
        {
            [Description("No connection to the NorvaTor server.")]
            [Troubleshooting("Check that the tablet is connected to the internet (Wi-Fi, Ethernet or cellular).")]
            [Troubleshooting("Check that a firewall does not block the program.")]
            [Troubleshooting("If issue persists, contact NorvaTor.")]
            Disconnected,

            [Description("Connecting to the NorvaTor server.")]
            [Troubleshooting("If persistent, check that the tablet is connected to the internet.")]
            Connecting,

            [Description("Error: the NorvaTor server refused this tablet because it is not yet provisioned.")]
            [Troubleshooting("Contact NorvaTor with the device ID shown when you tap this icon, so the tablet can be provisioned.")]
            NotProvisioned,

            [Description("Connected to the NorvaTor server.")]
            Connected,
        }

        public List<IconSummaryItem> IconSummaries
        {
            get
            {
                // Listed best state first.
                return new List<IconSummaryItem>()
                {
                    IconSummary(DrawMode.Connected),
                    IconSummary(DrawMode.Connecting),
                    IconSummary(DrawMode.NotProvisioned),
                    IconSummary(DrawMode.Disconnected)
                };
            }
        }

        public string IconTypeName
        {
            get
            {
                return "Internet";
            }
        }

        public IconSummaryItem CurrentIconSummary
        {
            get
            {
                return IconSummary(DrawingMode);
            }
        }

        /// <summary>
        /// Summaries pass true for blink, so the Connecting entry always uses the plain yellow
        /// image rather than the blink frame.
        /// </summary>
        private IconSummaryItem IconSummary(DrawMode mode)
        {
            return new IconSummaryItem(ImageFromMode(mode, true), mode.GetDescription(), mode.GetTips(),
                                       mode.IsSkipSummary(), false);
        }

        /// <summary>
        /// Starts as Disconnected, the enum's zero value, until Data supplies a TCP module.
        /// </summary>
        private DrawMode drawingMode;

        private DrawMode DrawingMode
        {
            get { return drawingMode; }
            set
            {
                // Repaints only on a real change.
                if (drawingMode != value)
                {
                    drawingMode = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Only Connecting has two images; blink false gives the "_blink" one.
        /// </summary>
        private Bitmap ImageFromMode(DrawMode mode, bool blink)
        {
            // NotProvisioned and Disconnected both fall to the red image; only their summary text
            // tells them apart.
            switch (mode)
            {
                case DrawMode.Connected:
                    return Resources.internet_green;
                case DrawMode.Connecting:
                    return blink ? Resources.internet_yellow : Resources.internet_yellow_blink;
                default:
                    return Resources.internet_red;
            }
        }

        public TCPIcon()
        {
            InitializeComponent();
            DoubleBuffered = true;
        }

        private DataDaemon data;
        public DataDaemon Data
        {
            get { return data; }
            set
            {
                // Re-assigning the same daemon is a no-op, so handlers are not added a second time
                // for it.
                if (data != value)
                {
                    data = value;
                    // The link may have changed state before the icon was attached, so the mode is
                    // computed at once.
                    if (Data != null && Data.TCP != null)
                    {
                        Data.TCP.OnConnectionChanged += TCP_OnConnectionChanged;
                        Data.TCP.OnProvisionChanged += TCP_OnProvisionChanged;
                        ComputeMode(Data.TCP);
                    }
                }
            }
        }

        /// <summary>
        /// Starts false, so until Blink is first called a Connecting icon shows the blink frame.
        /// </summary>
        private bool blink = false;
        public void Blink(bool value)
        {
            blink = value;
            // Other modes have a single image, so a phase change repaints only while Connecting.
            // The stored phase still takes effect once the mode becomes Connecting.
            if (DrawingMode == DrawMode.Connecting)
            {
                Invalidate();
            }
        }

        private void TCP_OnConnectionChanged(object sender, TCPConnectionChangeEventArgs e)
        {
            // Reads Data.TCP rather than the event's state, so the provisioning flag is weighed
            // again on every connection change.
            ComputeMode(Data.TCP);
        }

        private void TCP_OnProvisionChanged(object sender, TCPProvisionStateChangedEventArgs e)
        {
            ComputeMode(Data.TCP);
        }

        /// <summary>
        /// A refusal as not provisioned outranks the connection state, since retries keep failing
        /// until the tablet is provisioned.
        /// </summary>
        private void ComputeMode(TCPModule module)
        {
            // The order of the tests sets the precedence. For example, a module in the Connecting
            // state with the not-provisioned flag set shows NotProvisioned. With the flag clear,
            // any state other than Connected or Connecting shows as Disconnected.
            if (module.IsNotYetProvisioned)
                DrawingMode = DrawMode.NotProvisioned;
            else if (module.State == TCPConnectionState.Connected)
                DrawingMode = DrawMode.Connected;
            else if (module.State == TCPConnectionState.Connecting)
                DrawingMode = DrawMode.Connecting;
            else
                DrawingMode = DrawMode.Disconnected;
        }

        protected override void OnPaint(PaintEventArgs pe)
        {
            base.OnPaint(pe);

            using (Image img = ImageFromMode(DrawingMode, blink))
            {
                // The image is stretched to the client size, so the control's size sets the icon's
                // size.
                pe.Graphics.DrawImage(img, 0, 0, ClientSize.Width, ClientSize.Height);
            }
        }

        private IContainer components;

        protected override void Dispose(bool disposing)
        {
            // Disposes the container made by InitializeComponent before the base control does its
            // own cleanup.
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
