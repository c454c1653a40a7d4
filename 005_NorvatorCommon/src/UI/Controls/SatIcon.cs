/*
 * Draws a satellite status icon for the Cell/Sat module and describes each of its states for a
 * summary view. Assigning Data subscribes to the module's OnSatChanged and OnBasicConnectedChanged
 * events. Each of these events runs ComputeMode, which maps the cable status, satellite state and
 * signal strength onto a DrawMode. Setting DrawingMode to a new value invalidates the control, and
 * OnPaint then draws the bitmap that ImageFromMode picks for that mode and the current blink flag.
 * An outside caller makes the icon flash by calling Blink repeatedly, which repaints only in the
 * Connecting modes. IconSummaries and CurrentIconSummary reuse ImageFromMode, together with each
 * mode's attributes, to build IconSummaryItem entries.
 */
using Norvator.Common.Comm;
using Norvator.Common.Comm.EventArgs;
using Norvator.Common.Properties;
using Norvator.Common.Utils;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Norvator.Common.UI.Controls
{
    /// <summary>
    /// Fills its whole client area with one bitmap. It does not react to module changes until Data
    /// is set to a DataDaemon whose CellSatInfo is not null.
    /// </summary>
    public class SatIcon : Control, IIconSummarizable
    {
        /// <summary>
        /// Lists every visual state. IconSummary reads back the attributes on each member through
        /// GetDescription, GetTips and IsSkipSummary. Members marked SkipSummary are still returned
        /// by IconSummaries, but their items are flagged so a consumer can leave them out.
        /// ImageFromMode can draw Connecting_0, but ComputeMode never selects it.
        /// </summary>
        private enum DrawMode
        {
            /// <summary>
            /// As the first member this has the value zero, so it is the default value of
            /// drawingMode and is what the icon shows before ComputeMode first runs.
            /// </summary>
            [Description("Indicates Cell/Sat module not detected.")]
            [Troubleshooting("Check that Cell/Sat COM port set to COM5.")]
            [Troubleshooting("Check that Cell/Sat module is plugged in to serial power module at 'Cell/Sat' port.")]
            [Troubleshooting("Check that serial power module has three solid green lights: if not, there may be insufficient power.")]
            [Troubleshooting("Check that serial cable is plugged into the correct ports on the tablet and serial power module - each are labelled 'CELL/SAT'.")]
            [Troubleshooting("Check that connectors and cables are not damaged and are seated well.")]
            [Troubleshooting("If intermittent, this indicates an intermittent wiring connection between tablet and serial power module - check cable for damage and proper connector seating.")]
            [Troubleshooting("If issue persists, contact NorvaTor.")]
            CableDisconnect,
            
            [Description("Error: Cell/Sat module is plugged in but satellite communication not available.")]
            [Troubleshooting("Verify that satellite antenna is plugged in.")]
            [Troubleshooting("Check that satellite antenna is mounted so that the large white surface is facing the sky.")]
            [Troubleshooting("Check that satellite antenna cable is not damaged.")]
            Error,
            
            [SkipSummary]
            [Description("")]
            Connecting_0,

            /// <summary>
            /// ComputeMode selects this state for Satellite_State.WaitingForGPS.
            /// </summary>
            [Description("Module is in start-up, and is waiting for GPS acquisition. Bar indicates progress.")]
            [Troubleshooting("Verify that satellite antenna is plugged in.")]
            [Troubleshooting("Check that satellite antenna is mounted so that the large white surface is facing the sky.")]
            [Troubleshooting("Check that satellite antenna cable is not damaged.")]
            [Troubleshooting("Satellite communication will not work well indoors, especially in buildings with metal roofs.")]
            [SkipSummary]
            Connecting_1,

            /// <summary>
            /// ComputeMode selects this state for Satellite_State.StartingSearch.
            /// </summary>
            [Description("Searching for satellite.")]
            [Troubleshooting("Check that satellite antenna is mounted so that the large white surface is facing the sky.")]
            [Troubleshooting("Ensure that satellite antenna is at least 1m (3 ft) from other radio antennas.")]
            [Troubleshooting("Satellite communication will not work well indoors, especially in buildings with metal roofs.")]
            Connecting_2,

            /// <summary>
            /// ComputeMode maps Connecting_3 through Connecting_9, in order, onto BeamSearch
            /// through ReceivingGlobalBB. Of these seven, only Connecting_5 is not marked
            /// SkipSummary.
            /// </summary>
            [SkipSummary]
            [Description("Building satellite connection 1/8. Bar indicates progress.")]
            [Troubleshooting("Check that satellite antenna is mounted so that the large white surface is facing the sky.")]
            [Troubleshooting("Ensure that satellite antenna is at least 1m (3 ft) from other radio antennas.")]
            [Troubleshooting("Satellite communication will not work well indoors, especially in buildings with metal roofs.")]
            Connecting_3,

            [SkipSummary]
            [Description("Building satellite connection 2/8. Bar indicates progress.")]
            [Troubleshooting("Check that satellite antenna is mounted so that the large white surface is facing the sky.")]
            [Troubleshooting("Ensure that satellite antenna is at least 1m (3 ft) from other radio antennas.")]
            [Troubleshooting("Satellite communication will not work well indoors, especially in buildings with metal roofs.")]
            Connecting_4,

            [Description("Building satellite connection 3/8. Bar indicates progress.")]
            [Troubleshooting("Check that satellite antenna is mounted so that the large white surface is facing the sky.")]
            [Troubleshooting("Ensure that satellite antenna is at least 1m (3 ft) from other radio antennas.")]
            [Troubleshooting("Satellite communication will not work well indoors, especially in buildings with metal roofs.")]
            Connecting_5,

            [SkipSummary]
            [Description("Building satellite connection 4/8. Bar indicates progress.")]
            [Troubleshooting("Check that satellite antenna is mounted so that the large white surface is facing the sky.")]
            [Troubleshooting("Ensure that satellite antenna is at least 1m (3 ft) from other radio antennas.")]
            [Troubleshooting("Satellite communication will not work well indoors, especially in buildings with metal roofs.")]
            Connecting_6,

            [SkipSummary]
            [Description("Building satellite connection 5/8. Bar indicates progress.")]
            [Troubleshooting("Check that satellite antenna is mounted so that the large white surface is facing the sky.")]
            [Troubleshooting("Ensure that satellite antenna is at least 1m (3 ft) from other radio antennas.")]
            [Troubleshooting("Satellite communication will not work well indoors, especially in buildings with metal roofs.")]
            Connecting_7,

            [SkipSummary]
            [Description("Building satellite connection 6/8. Bar indicates progress.")]
            [Troubleshooting("Check that satellite antenna is mounted so that the large white surface is facing the sky.")]
            [Troubleshooting("Ensure that satellite antenna is at least 1m (3 ft) from other radio antennas.")]
            [Troubleshooting("Satellite communication will not work well indoors, especially in buildings with metal roofs.")]
            Connecting_8,

            [SkipSummary]
            [Description("Building satellite connection 7/8. Bar indicates progress.")]
            [Troubleshooting("Check that satellite antenna is mounted so that the large white surface is facing the sky.")]
            [Troubleshooting("Ensure that satellite antenna is at least 1m (3 ft) from other radio antennas.")]
            [Troubleshooting("Satellite communication will not work well indoors, especially in buildings with metal roofs.")]
            Connecting_9,

            /// <summary>
            /// ComputeMode selects this when the satellite is Active but the signal strength is
            /// below 39.
            /// </summary>
            [Description("A connection previously existed but no longer due to low signal strength.")]
            [Troubleshooting("Check that satellite antenna is mounted so that the large white surface is facing the sky.")]
            [Troubleshooting("Ensure that satellite antenna is at least 1m (3 ft) from other radio antennas.")]
            NoSignal,

            /// <summary>
            /// OK_0, OK_1 and OK_2 are selected for signal strength 39, 40 and above 40
            /// respectively.
            /// </summary>
            [Description("Connected. Signal strength adequate.")]
            OK_0,
            [Description("Connected. Signal strength good.")]
            OK_1,
            [Description("Connected. Signal strength very good.")]
            OK_2,
        }

        /// <summary>
        /// Builds a new list on each read. The list runs from the strongest signal, through
        /// NoSignal and the connecting states, to the two fault states. Every item uses the image
        /// returned for blink = true.
        /// </summary>
        public System.Collections.Generic.List<IconSummaryItem> IconSummaries
        {
            get
            {
                return new System.Collections.Generic.List<IconSummaryItem>()
                {
                    IconSummary(DrawMode.OK_2),
                    IconSummary(DrawMode.OK_1),
                    IconSummary(DrawMode.OK_0),
                    IconSummary(DrawMode.NoSignal),
                    IconSummary(DrawMode.Connecting_0),
                    IconSummary(DrawMode.Connecting_1),
                    IconSummary(DrawMode.Connecting_2),
                    IconSummary(DrawMode.Connecting_3),
                    IconSummary(DrawMode.Connecting_4),
                    IconSummary(DrawMode.Connecting_5),
                    IconSummary(DrawMode.Connecting_6),
                    IconSummary(DrawMode.Connecting_7),
                    IconSummary(DrawMode.Connecting_8),
                    IconSummary(DrawMode.Connecting_9),
                    IconSummary(DrawMode.Error),
                    IconSummary(DrawMode.CableDisconnect)
                };
            }
        }

        public string IconTypeName
        {
            get
            {
                return "Satellite (Cell/Sat Module)";
            }
        }

        /// <summary>
        /// Built with blink = true, like the IconSummaries entries, so it shows the same frame as
        /// the matching entry whatever the live blink state is.
        /// </summary>
        public IconSummaryItem CurrentIconSummary
        {
            get
            {
                return IconSummary(DrawingMode);
            }
        }

        /// <summary>
        /// Pairs the mode's image with the text and flags taken from its attributes. The last
        /// constructor argument is always false here.
        /// </summary>
        private IconSummaryItem IconSummary(DrawMode mode)
        {
            return new IconSummaryItem(ImageFromMode(mode, true), mode.GetDescription(), mode.GetTips(),
                                       mode.IsSkipSummary(), false);
        }

        private DrawMode drawingMode;

        /// <summary>
        /// Invalidates only on a real change, so repeated events that report the same module state
        /// cause no redraw.
        /// </summary>
        private DrawMode DrawingMode
        {
            get { return drawingMode; }
            set
            {
                if (drawingMode != value)
                {
                    drawingMode = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Uses the live blink flag, unlike IconSummary, which always passes true.
        /// </summary>
        private Bitmap GetImage()
        {
            return ImageFromMode(DrawingMode, blink);
        }

        /// <summary>
        /// Static modes ignore blink. Each Connecting mode switches between two bitmaps: blink
        /// false returns the _blink resource and blink true returns the plain one. For example,
        /// Connecting_4 with blink false gives sat_yellow_progress_4_blink.
        /// </summary>
        private Bitmap ImageFromMode(DrawMode mode, bool blink)
        {
            switch (mode)
            {
                case DrawMode.CableDisconnect:
                    return Resources.cable_error;
                case DrawMode.Error:
                    return Resources.sat_red;
                case DrawMode.Connecting_0:
                    if (!blink)
                        return Resources.sat_yellow_progress_0_blink;
                    else
                        return Resources.sat_yellow_progress_0;
                case DrawMode.Connecting_1:
                    if (!blink)
                        return Resources.sat_yellow_progress_1_blink;
                    else
                        return Resources.sat_yellow_progress_1;
                case DrawMode.Connecting_2:
                    if (!blink)
                        return Resources.sat_yellow_progress_2_blink;
                    else
                        return Resources.sat_yellow_progress_2;
                case DrawMode.Connecting_3:
                    if (!blink)
                        return Resources.sat_yellow_progress_3_blink;
                    else
                        return Resources.sat_yellow_progress_3;
                case DrawMode.Connecting_4:
                    if (!blink)
                        return Resources.sat_yellow_progress_4_blink;
                    else
                        return Resources.sat_yellow_progress_4;
                case DrawMode.Connecting_5:
                    if (!blink)
                        return Resources.sat_yellow_progress_5_blink;
                    else
                        return Resources.sat_yellow_progress_5;
                case DrawMode.Connecting_6:
                    if (!blink)
                        return Resources.sat_yellow_progress_6_blink;
                    else
                        return Resources.sat_yellow_progress_6;
                case DrawMode.Connecting_7:
                    if (!blink)
                        return Resources.sat_yellow_progress_7_blink;
                    else
                        return Resources.sat_yellow_progress_7;
                case DrawMode.Connecting_8:
                    if (!blink)
                        return Resources.sat_yellow_progress_8_blink;
                    else
                        return Resources.sat_yellow_progress_8;
                case DrawMode.Connecting_9:
                    if (!blink)
                        return Resources.sat_yellow_progress_9_blink;
                    else
                        return Resources.sat_yellow_progress_9;
                case DrawMode.NoSignal:
                    return Resources.sat_yellow;
                case DrawMode.OK_0:
                    return Resources.sat_green_0;
                case DrawMode.OK_1:
                    return Resources.sat_green_1;
                case DrawMode.OK_2:
                    return Resources.sat_green_2;
                // Reached only for a value outside the declared members, such as a cast integer,
                // and draws the same image as Error.
                default:
                    return Resources.sat_red;
            }
        }



        public SatIcon()
        {
            InitializeComponent();
            // Double buffering keeps the full-area DrawImage in OnPaint from flickering on each
            // blink repaint.
            DoubleBuffered = true;
        }

        private DataDaemon data;
        /// <summary>
        /// Detaches from the old module's events before attaching to the new one, so a replaced
        /// DataDaemon stops driving this icon. A null value or a null CellSatInfo leaves the icon
        /// unsubscribed. The mode is not recomputed here, so the current image stays until the next
        /// event arrives.
        /// </summary>
        public DataDaemon Data
        {
            get { return data; }
            set
            {
                if (data != value)
                {
                    if (data != null && data.CellSatInfo != null)
                    {
                        data.CellSatInfo.OnSatChanged -= CellSatInfo_OnSatChanged;
                        data.CellSatInfo.OnBasicConnectedChanged -= CellSatInfo_OnBasicConnectedChanged;
                    }
                    data = value;
                    if (Data != null && Data.CellSatInfo != null)
                    {
                        Data.CellSatInfo.OnSatChanged += CellSatInfo_OnSatChanged;
                        Data.CellSatInfo.OnBasicConnectedChanged += CellSatInfo_OnBasicConnectedChanged;
                    }
                }
            }
        }
        private bool blink = false;
        /// <summary>
        /// Stores the flag for the next paint. Calling this with alternating values over time
        /// animates the connecting states.
        /// </summary>
        public void Blink(bool value)
        {
            blink = value;
            DoBlink();
        }

        private void DoBlink()
        {
            // Only the Connecting images change with blink, so the other modes skip Invalidate and
            // avoid needless repaints.
            switch (DrawingMode)
            {
                case DrawMode.Connecting_0:
                case DrawMode.Connecting_1:
                case DrawMode.Connecting_2:
                case DrawMode.Connecting_3:
                case DrawMode.Connecting_4:
                case DrawMode.Connecting_5:
                case DrawMode.Connecting_6:
                case DrawMode.Connecting_7:
                case DrawMode.Connecting_8:
                case DrawMode.Connecting_9:
                    Invalidate();
                    break;
            }
        }

        private void CellSatInfo_OnBasicConnectedChanged(object sender, BasicConnectionChangedEventArgs e)
        {
            ComputeMode(sender as CellSatModule);
        }

        /// <summary>
        /// The cable state takes precedence: Disconnected or Failing forces CableDisconnect
        /// whatever the satellite reports.
        /// </summary>
        private void ComputeMode(CellSatModule module)
        {
            if (module.BasicConnectionStatus == PhysicalConnectionQuality.Disconnected ||
                module.BasicConnectionStatus == PhysicalConnectionQuality.Failing)
            {
                DrawingMode = DrawMode.CableDisconnect;
            }
            else if (module.BasicConnectionStatus == PhysicalConnectionQuality.OK)
            {
                // Any other BasicConnectionStatus leaves the current mode unchanged.
                // Satellite states not listed here also leave the mode as it was.
                switch (module.SatelliteStatus)
                {
                    case Satellite_State.Unavailable:
                    case Satellite_State.Blocked:
                        DrawingMode = DrawMode.Error;
                        break;

                    // The signal strength decides the level: 39 gives OK_0, 40 gives OK_1,
                    // anything above 40 gives OK_2 and anything below 39 gives NoSignal. For
                    // example, 38 gives NoSignal and 55 gives OK_2.
                    case Satellite_State.Active:
                        if (module.SatelliteSignalStrength == 39)
                            DrawingMode = DrawMode.OK_0;
                        else if (module.SatelliteSignalStrength == 40)
                            DrawingMode = DrawMode.OK_1;
                        else if (module.SatelliteSignalStrength > 40)
                            DrawingMode = DrawMode.OK_2;
                        else
                            DrawingMode = DrawMode.NoSignal;
                        break;

                    // Each search or registration step gets its own progress image, so the bar
                    // advances as the module moves through these states.
                    case Satellite_State.WaitingForGPS:
                        DrawingMode = DrawMode.Connecting_1;
                        break;
                    case Satellite_State.StartingSearch:
                        DrawingMode = DrawMode.Connecting_2;
                        break;
                    case Satellite_State.BeamSearch:
                        DrawingMode = DrawMode.Connecting_3;
                        break;
                    case Satellite_State.BeamFound:
                        DrawingMode = DrawMode.Connecting_4;
                        break;
                    case Satellite_State.BeamAcquired:
                        DrawingMode = DrawMode.Connecting_5;
                        break;
                    case Satellite_State.BeamSwitch:
                        DrawingMode = DrawMode.Connecting_6;
                        break;
                    case Satellite_State.Registration:
                        DrawingMode = DrawMode.Connecting_7;
                        break;
                    case Satellite_State.ReceiveOnly:
                        DrawingMode = DrawMode.Connecting_8;
                        break;
                    case Satellite_State.ReceivingGlobalBB:
                        DrawingMode = DrawMode.Connecting_9;
                        break;
                }
            }
        }

        /// <summary>
        /// Both module events run the same ComputeMode, so either kind of change re-evaluates the
        /// cable status and the satellite status together.
        /// </summary>
        private void CellSatInfo_OnSatChanged(object sender, SatChangedEventArgs e)
        {
            ComputeMode(sender as CellSatModule);
        }

        protected override void OnPaint(PaintEventArgs pe)
        {
            base.OnPaint(pe);
            Graphics g = pe.Graphics;

            // Scales the bitmap to the whole client area, stretching it if the control's aspect
            // ratio differs from the image's. The bitmap is disposed once it has been drawn.
            using (Bitmap image = GetImage())
                g.DrawImage(image, 0, 0, ClientSize.Width, ClientSize.Height);
        }



        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container only on an explicit dispose, then lets the base
            // Control release its handle.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        private System.ComponentModel.IContainer components;

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }

        #endregion
    }
}
