/*
 * Draws one status image for the radio and picks it from the radio module held by the assigned
 * DataDaemon. Setting Data subscribes to three RadioInfo events and computes the mode at once.
 * Every later event recomputes the mode from the module's current properties, ignoring the event
 * args. DrawingMode repaints only when the mode actually changes, and OnPaint draws the image for
 * that mode. The same mode-to-image mapping and enum texts build the summary items used by the
 * icon summary.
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
    /// Status icon for the radio module, driven by events from Data.RadioInfo. It also supplies
    /// one summary item per state for the help summary.
    /// </summary>
    public class RadioIcon : Control, IIconSummarizable
    {
        /// <summary>
        /// The first member is the default mode, shown until the radio first answers.
        /// </summary>
        private enum DrawMode
        {
            [Description("Indicates radio not detected.")]
            [Troubleshooting("Check that the radio COM port is set correctly (menu, Connection).")]
            [Troubleshooting("Check that the radio is plugged in to the serial power module at the 'Radio' port.")]
            [Troubleshooting("Check that serial power module has three solid green lights: if not, there may be insufficient power.")]
            [Troubleshooting("Check that serial cable is plugged into the correct ports on the tablet and serial power module - each are labelled 'RADIO'.")]
            [Troubleshooting("Check that connectors and cables are not damaged and are seated well.")]
            [Troubleshooting("If issue persists, contact NorvaTor.")]
            CableDisconnect,

            /// <summary>
            /// Failing and NoTraffic share the yellow image, so only their summary text tells them
            /// apart.
            /// </summary>
            [Description("Radio answers intermittently.")]
            [Troubleshooting("This indicates an intermittent wiring connection between tablet and serial power module - check cable for damage and proper connector seating.")]
            Failing,

            /// <summary>
            /// Has no case of its own in ImageFromMode and so falls to the red image in the default
            /// branch.
            /// </summary>
            [Description("Error: the radio reports a hardware problem.")]
            [Troubleshooting("Error 4400: the radio is not compatible with this tablet. Contact NorvaTor.")]
            [Troubleshooting("Error 4401: the radio is not transmitting. Check the radio's power supply and antenna.")]
            [Troubleshooting("If issue persists, contact NorvaTor.")]
            HardwareError,

            [Description("Radio connected, but no pump has been heard in the last minute.")]
            [Troubleshooting("Check that the pumps are powered and within radio range.")]
            [Troubleshooting("Check that the radio antenna is plugged in and not damaged.")]
            [Troubleshooting("Check that the pumps and the tablet use the same channel.")]
            NoTraffic,

            /// <summary>
            /// Reached only when the connection is neither missing nor failing, no hardware error
            /// is reported and recent data has been seen.
            /// </summary>
            [Description("Radio connected and receiving pump data.")]
            OK,
        }

        /// <summary>
        /// Builds a new list on every read, so changing the list does not affect the icon.
        /// </summary>
        public List<IconSummaryItem> IconSummaries
        {
            get
            {
                // Listed best state first.
                return new List<IconSummaryItem>()
                {
                    IconSummary(DrawMode.OK),
                    IconSummary(DrawMode.NoTraffic),
                    IconSummary(DrawMode.HardwareError),
                    IconSummary(DrawMode.Failing),
                    IconSummary(DrawMode.CableDisconnect)
                };
            }
        }

        public string IconTypeName
        {
            get
            {
                return "Radio";
            }
        }

        /// <summary>
        /// Reflects whichever mode the last ComputeMode chose; before Data is set, that is
        /// CableDisconnect.
        /// </summary>
        public IconSummaryItem CurrentIconSummary
        {
            get
            {
                return IconSummary(DrawingMode);
            }
        }

        /// <summary>
        /// Creates a fresh item on every call from the mode's image, description text, tips and
        /// skip flag; the last argument is always false here.
        /// </summary>
        private IconSummaryItem IconSummary(DrawMode mode)
        {
            return new IconSummaryItem(ImageFromMode(mode), mode.GetDescription(), mode.GetTips(),
                                       mode.IsSkipSummary(), false);
        }

        /// <summary>
        /// Starts as the first enum member, CableDisconnect, because that member has the value
        /// zero.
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
        /// Any mode without its own case, which here is only HardwareError, gets the red image.
        /// </summary>
        private Bitmap ImageFromMode(DrawMode mode)
        {
            switch (mode)
            {
                case DrawMode.CableDisconnect:
                    return Resources.cable_error;
                case DrawMode.Failing:
                case DrawMode.NoTraffic:
                    return Resources.radio_yellow;
                case DrawMode.OK:
                    return Resources.radio_green;
                default:
                    return Resources.radio_red;
            }
        }

        public RadioIcon()
        {
            InitializeComponent();
            // Painting goes through a back buffer, so each redraw after Invalidate does not
            // flicker.
            DoubleBuffered = true;
        }

        private DataDaemon data;
        /// <summary>
        /// Assigning the same daemon again does nothing. Assigning null, or a daemon whose
        /// RadioInfo is null, subscribes to nothing and leaves the current mode unchanged.
        /// </summary>
        public DataDaemon Data
        {
            get { return data; }
            set
            {
                if (data != value)
                {
                    data = value;
                    if (Data != null && Data.RadioInfo != null)
                    {
                        Data.RadioInfo.OnBasicConnectedChanged += RadioInfo_OnBasicConnectedChanged;
                        Data.RadioInfo.OnHardwareProblem += RadioInfo_OnHardwareProblem;
                        Data.RadioInfo.PropertyChanged += RadioInfo_PropertyChanged;
                        // Computes the mode right away, so the icon shows the radio's state
                        // without waiting for the next event.
                        ComputeMode(Data.RadioInfo);
                    }
                }
            }
        }

        /// <summary>
        /// All three handlers ignore sender and args and recompute the mode from Data.RadioInfo.
        /// </summary>
        private void RadioInfo_OnBasicConnectedChanged(object sender, BasicConnectionChangedEventArgs e)
        {
            ComputeMode(Data.RadioInfo);
        }

        private void RadioInfo_OnHardwareProblem(object sender, RadioHardwareProblemEventArgs e)
        {
            ComputeMode(Data.RadioInfo);
        }

        /// <summary>
        /// SeenRecentData changes only through PropertyChanged.
        /// </summary>
        private void RadioInfo_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ComputeMode(Data.RadioInfo);
        }

        /// <summary>
        /// A missing or failing cable beats a hardware report, which beats the traffic state.
        /// </summary>
        private void ComputeMode(RadioModule module)
        {
            // Tests run in priority order, and the first match wins. For example, a Failing
            // connection that also reports a hardware error shows Failing, and a good connection
            // with a hardware error shows HardwareError even when recent data has been seen.
            if (module.BasicConnectionStatus == PhysicalConnectionQuality.NotDetected)
                DrawingMode = DrawMode.CableDisconnect;
            else if (module.BasicConnectionStatus == PhysicalConnectionQuality.Failing)
                DrawingMode = DrawMode.Failing;
            else if (module.HasHardwareError)
                DrawingMode = DrawMode.HardwareError;
            else if (!module.SeenRecentData)
                DrawingMode = DrawMode.NoTraffic;
            else
                DrawingMode = DrawMode.OK;
        }

        protected override void OnPaint(PaintEventArgs pe)
        {
            base.OnPaint(pe);

            using (Image img = ImageFromMode(DrawingMode))
            {
                // Stretches the image to the full client area, whatever the control's aspect
                // ratio.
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

        /// <summary>
        /// Creates only the component container; there are no child controls.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
        }
    }
}
