/*
 * Shows the serial link's state as a green, yellow or red image stretched over the control, and
 * describes every state for the help summary through IIconSummarizable. Assigning Data subscribes
 * to the CLI module's connection event and maps its current state at once. Each later event goes
 * through ComputeMode, which sets DrawingMode. That setter invalidates the control, so OnPaint
 * draws the image for the new mode. Until a CLI module is attached the mode stays at the enum's
 * first member, NoPort, so the icon starts red.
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
    /// Status icon for the serial (CLI) cable to a pump controller, driven by events from
    /// Data.CLI, which is null when no serial port is configured.
    /// </summary>
    public class SerialIcon : Control, IIconSummarizable
    {
        /// <summary>
        /// Same order as CLIModule.CLIConnectionState, whose values map onto these.
        /// </summary>
        private enum DrawMode
        {
            /// <summary>
            /// The text on these attributes is read through GetDescription and GetTips when
            /// IconSummary builds the help entry for each state.
            /// </summary>
            [Description("No serial port is configured or the port was not found.")]
            [Troubleshooting("Check that the serial COM port is set correctly (menu, Connection).")]
            [Troubleshooting("Check that the serial cable is plugged into the tablet.")]
            [Troubleshooting("If issue persists, contact NorvaTor.")]
            NoPort,

            [Description("The serial port is closed.")]
            [Troubleshooting("Check that the serial cable is plugged into the tablet and the pump controller.")]
            [Troubleshooting("Check that connectors and cables are not damaged and are seated well.")]
            PortClosed,

            [Description("The serial port to the pump controller is open.")]
            PortOpen,
        }

        public List<IconSummaryItem> IconSummaries
        {
            get
            {
                // Listed best state first.
                return new List<IconSummaryItem>()
                {
                    IconSummary(DrawMode.PortOpen),
                    IconSummary(DrawMode.PortClosed),
                    IconSummary(DrawMode.NoPort)
                };
            }
        }

        public string IconTypeName
        {
            get
            {
                return "Serial";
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
        /// Builds the help entry for one state from its image and the text taken from the enum
        /// member; the last argument is always false for this icon.
        /// </summary>
        private IconSummaryItem IconSummary(DrawMode mode)
        {
            return new IconSummaryItem(ImageFromMode(mode), mode.GetDescription(), mode.GetTips(),
                                       mode.IsSkipSummary(), false);
        }

        /// <summary>
        /// Starts as NoPort, the enum's zero value, which is what the icon shows before Data gives
        /// it a CLI module.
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
        /// Any mode other than PortOpen and PortClosed, that is NoPort, gets the red image.
        /// </summary>
        private Bitmap ImageFromMode(DrawMode mode)
        {
            switch (mode)
            {
                case DrawMode.PortOpen:
                    return Resources.serial_green;
                case DrawMode.PortClosed:
                    return Resources.serial_yellow;
                default:
                    return Resources.serial_red;
            }
        }

        public SerialIcon()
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
                // Re-assigning the same daemon does nothing, so its event is not subscribed a
                // second time.
                if (data != value)
                {
                    data = value;
                    // With no daemon or no CLI module, nothing is subscribed and the mode is left
                    // as it was, so an icon that never gets a module keeps showing NoPort.
                    if (Data != null && Data.CLI != null)
                    {
                        Data.CLI.OnConnectionChanged += CLI_OnConnectionChanged;
                        // Reading the state now covers any change made before the icon was
                        // attached, which no event will report again.
                        ComputeMode(Data.CLI.State);
                    }
                }
            }
        }

        private void CLI_OnConnectionChanged(object sender, CLIConnectionChangeEventArgs e)
        {
            ComputeMode(e.State);
        }

        /// <summary>
        /// Only the two named states have their own mode; every other CLIConnectionState value
        /// shows as NoPort, red.
        /// </summary>
        private void ComputeMode(CLIModule.CLIConnectionState state)
        {
            switch (state)
            {
                case CLIModule.CLIConnectionState.PortOpen:
                    DrawingMode = DrawMode.PortOpen;
                    break;
                case CLIModule.CLIConnectionState.PortClosed:
                    DrawingMode = DrawMode.PortClosed;
                    break;
                default:
                    DrawingMode = DrawMode.NoPort;
                    break;
            }
        }

        protected override void OnPaint(PaintEventArgs pe)
        {
            base.OnPaint(pe);

            using (Image img = ImageFromMode(DrawingMode))
            {
                // The image is stretched to the whole client area, so the control's size sets the
                // icon's size whatever the bitmap's own size.
                pe.Graphics.DrawImage(img, 0, 0, ClientSize.Width, ClientSize.Height);
            }
        }

        private IContainer components;

        /// <summary>
        /// Disposes the container made by InitializeComponent before the base control does its own
        /// cleanup.
        /// </summary>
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
