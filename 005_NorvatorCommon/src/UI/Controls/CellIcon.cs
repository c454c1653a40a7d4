/*
 * Shows a status icon for the cellular side of a Cell/Sat module. It picks one bitmap from the
 * module's connection state and repaints when that state changes. Assigning Data hooks the
 * module's cell and basic-connection events, and each event runs ComputeMode, which turns cable
 * status, registration, APN/server connection and signal strength into a DrawMode. OnPaint draws
 * the bitmap that ImageFromMode returns for the current mode and blink phase, stretched over the
 * control. IconSummaries and CurrentIconSummary expose the same mapping, with each mode's
 * description and tips, for a legend.
 */
using Norvator.Common.Comm;
using Norvator.Common.Comm.EventArgs;
using Norvator.Common.Properties;
using Norvator.Common.UI.Forms;
using Norvator.Common.Utils;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Norvator.Common.UI.Controls {
    public class CellIcon : Control, IIconSummarizable
    {
        /// <summary>
        /// Builds a fresh list on every read, ordered from strongest signal down through the
        /// connecting stages to Error and CableDisconnect. Warning is left out of this list.
        /// </summary>
        public List<IconSummaryItem> IconSummaries => new List<IconSummaryItem>() {
            IconSummary(DrawMode.OK_5),
            IconSummary(DrawMode.OK_4),
            IconSummary(DrawMode.OK_3),
            IconSummary(DrawMode.OK_2),
            IconSummary(DrawMode.OK_1),
            IconSummary(DrawMode.OK_0),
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
            IconSummary(DrawMode.CableDisconnect),
        };

        /// <summary>
        /// Describes whatever mode ComputeMode last set, so its image and text follow the live
        /// icon.
        /// </summary>
        public IconSummaryItem CurrentIconSummary => IconSummary(DrawingMode);

        /// <summary>
        /// Summary images always use the blink argument true, so a connecting stage shows the same
        /// fixed frame whatever the current blink phase is.
        /// </summary>
        IconSummaryItem IconSummary(DrawMode mode) {
            return new IconSummaryItem(
                ImageFromMode(mode, true),
                mode.GetDescription(),
                mode.GetTips(),
                mode.IsSkipSummary(),
                false);
        }
        /// <summary>
        /// Only the ten Connecting modes depend on blink; each of them swaps between two bitmaps.
        /// Any mode not listed, which no member currently reaches, falls back to the red cell
        /// image.
        /// </summary>
        private Bitmap ImageFromMode(DrawMode mode, bool blink) {
            return mode switch {
                DrawMode.CableDisconnect => Resources.cable_error,
                DrawMode.Error => Resources.cell_red,
                DrawMode.Warning => Resources.cell_yellow,
                DrawMode.Connecting_0 => blink ? Resources.cell_yellow_progress_0 : Resources.cell_yellow_progress_0_blink,
                DrawMode.Connecting_1 => blink ? Resources.cell_yellow_progress_1 : Resources.cell_yellow_progress_1_blink,
                DrawMode.Connecting_2 => blink ? Resources.cell_yellow_progress_2 : Resources.cell_yellow_progress_2_blink,
                DrawMode.Connecting_3 => blink ? Resources.cell_yellow_progress_3 : Resources.cell_yellow_progress_3_blink,
                DrawMode.Connecting_4 => blink ? Resources.cell_yellow_progress_4 : Resources.cell_yellow_progress_4_blink,
                DrawMode.Connecting_5 => blink ? Resources.cell_yellow_progress_5 : Resources.cell_yellow_progress_5_blink,
                DrawMode.Connecting_6 => blink ? Resources.cell_yellow_progress_6 : Resources.cell_yellow_progress_6_blink,
                DrawMode.Connecting_7 => blink ? Resources.cell_yellow_progress_7 : Resources.cell_yellow_progress_7_blink,
                DrawMode.Connecting_8 => blink ? Resources.cell_yellow_progress_8 : Resources.cell_yellow_progress_8_blink,
                DrawMode.Connecting_9 => blink ? Resources.cell_yellow_progress_9 : Resources.cell_yellow_progress_9_blink,
                DrawMode.OK_0 => Resources.cell_green_0,
                DrawMode.OK_1 => Resources.cell_green_1,
                DrawMode.OK_2 => Resources.cell_green_2,
                DrawMode.OK_3 => Resources.cell_green_3,
                DrawMode.OK_4 => Resources.cell_green_4,
                DrawMode.OK_5 => Resources.cell_green_5,
                _ => Resources.cell_red,
            };
        }
        /// <summary>
        /// DoBlink relies on the member order: it treats Connecting_0 through Connecting_9 as one
        /// contiguous range. CableDisconnect is the first member, so it is the default value of
        /// drawingMode until the first event arrives.
        /// </summary>
        enum DrawMode {
            [Description("Indicates Cell/Sat module not detected.")]
            [Troubleshooting("Check that Cell/Sat COM port set to COM5.")]
            [Troubleshooting("Check that Cell/Sat module is plugged in to serial power module at 'Cell/Sat' port.")]
            [Troubleshooting("Check that serial power module has three solid green lights: if not, there may be insufficient power.")]
            [Troubleshooting("Check that serial cable is plugged into the correct ports on the tablet and serial power module - each are labelled 'CELL/SAT'.")]
            [Troubleshooting("Check that connectors and cables are not damaged and are seated well.")]
            [Troubleshooting("If intermittent, this indicates an intermittent wiring connection between tablet and serial power module - check cable for damage and proper connector seating.")]
            [Troubleshooting("If issue persists, contact NorvaTor.")]
            CableDisconnect,
            [Description("Error: Cell/Sat module is plugged in but cell communication not available.")]
            [Troubleshooting("Verify that cell antenna is plugged in.")]
            [Troubleshooting("Check that cell antenna cable is not damaged.")]
            [Troubleshooting("If issue persists, contact NorvaTor.")]
            Error,
            /// <summary>
            /// Warning has an empty description and is skipped. ComputeMode never selects it, so it
            /// is reached only through ImageFromMode's own table.
            /// </summary>
            [Description("")]
            [SkipSummary]
            Warning,
            [Description("Cell connection being established 0/10")]
            [SkipSummary]
            Connecting_0,
            [Description("Cell connection being established 1/10")]
            [SkipSummary]
            Connecting_1,
            [Description("Cell connection being established 2/10")]
            [Troubleshooting("If persistent, consider whether you are in an area with adequate cell coverage.")]
            [Troubleshooting("If persistent, verify that cell antenna is plugged in.")]
            [Troubleshooting("If persistent, check that cell antenna cable is not damaged.")]
            [Troubleshooting("If persistent, check that cell antenna is not mounted on a metal surface.")]
            [SkipSummary]
            Connecting_2,
            [Description("Cell connection being established 3/10")]
            [SkipSummary]
            Connecting_3,
            [Description("Cell connection being established 4/10")]
            [SkipSummary]
            Connecting_4,
            [Description("Cell connection being established 5/10")]
            [SkipSummary]
            Connecting_5,
            [Description("Cell connection being established 6/10. Bar indicates progress.")]
            Connecting_6,
            [Description("Cell connection being established 7/10")]
            [SkipSummary]
            Connecting_7,
            [Description("Cell connection being established 8/10")]
            [SkipSummary]
            Connecting_8,
            [Description("Cell connection being established 9/10")]
            [SkipSummary]
            Connecting_9,
            [Description("Cell connection present. Bars indicate signal strength.")]
            [SkipSummary]
            OK_0,
            [Description("Cell connection present. Bars indicate signal strength.")]
            [SkipSummary]
            OK_1,
            [Description("Cell connection present. Bars indicate signal strength.")]
            [SkipSummary]
            OK_2,
            [Description("Cell connection present. Bars indicate signal strength.")]
            OK_3,
            [Description("Cell connection present. Bars indicate signal strength.")]
            [SkipSummary]
            OK_4,
            [Description("Cell connection present. Bars indicate signal strength.")]
            [SkipSummary]
            OK_5,
        }
        private DrawMode drawingMode;

        /// <summary>
        /// Repaints only on a real change, so repeated events that compute the same mode cost no
        /// redraw.
        /// </summary>
        DrawMode DrawingMode {
            get => drawingMode;
            set {
                if (drawingMode != value) {
                    drawingMode = value;
                    Invalidate();
                }
            }
        }
        private Bitmap GetImage() {
            return ImageFromMode(DrawingMode, blink);
        }

        /// <summary>
        /// Double buffering lets the frequent Invalidate calls from blinking draw off-screen before
        /// showing, rather than painting straight to the screen.
        /// </summary>
        public CellIcon() {
            InitializeComponent();
            DoubleBuffered = true;
        }
        private DataDaemon data;

        /// <summary>
        /// Moving the event handlers from the old DataDaemon to the new one keeps a replaced source
        /// from still driving this icon. CellSatInfo is read at assignment time: if it is null
        /// then, nothing is subscribed. The mode is not recomputed here, so the icon keeps its old
        /// image until the next event.
        /// </summary>
        public DataDaemon Data {
            get => data;
            set {
                if (data != value) {
                    if (data != null && data.CellSatInfo != null) {
                        data.CellSatInfo.OnCellChanged -= CellSatInfo_OnCellChanged;
                        data.CellSatInfo.OnBasicConnectedChanged -= CellSatInfo_OnBasicConnectedChanged;
                    }
                    data = value;
                    if (Data != null && Data.CellSatInfo != null) {
                        Data.CellSatInfo.OnCellChanged += CellSatInfo_OnCellChanged;
                        Data.CellSatInfo.OnBasicConnectedChanged += CellSatInfo_OnBasicConnectedChanged;
                    }
                }
            }
        }
        public string IconTypeName => "Cellular (Cell/Sat Module)";
        /// <summary>
        /// Current blink phase, set only through Blink and read by GetImage when painting.
        /// </summary>
        bool blink = false;
        /// <summary>
        /// Meant to be toggled from outside on a timer or similar; the stored phase takes effect on
        /// the next paint of a connecting stage.
        /// </summary>
        public void Blink(bool value) {
            blink = value;
            DoBlink();
        }
        void DoBlink() {
            // Only connecting stages have two frames, so repainting any other mode would redraw
            // the same bitmap.
            if(DrawingMode >= DrawMode.Connecting_0 && DrawingMode <= DrawMode.Connecting_9) {
                Invalidate();
            }
        }
        /// <summary>
        /// Both handlers ignore their event arguments and rebuild the whole mode from the module's
        /// current properties.
        /// </summary>
        private void CellSatInfo_OnBasicConnectedChanged(object sender, BasicConnectionChangedEventArgs e) {
            ComputeMode(Data.CellSatInfo);
        }

        private void CellSatInfo_OnCellChanged(object sender, CellChangedEventArgs e) {
            ComputeMode(Data.CellSatInfo);
        }
        /// <summary>
        /// Checks run in priority order, and the first match wins. A disconnected or failing cable
        /// overrides everything. Next, an unknown or denied registration gives Error, and
        /// NotRegistered gives Connecting_2. Any other cell state falls through to the signal and
        /// link checks.
        /// </summary>
        private void ComputeMode(CellSatModule module) {
            if(module.BasicConnectionStatus == PhysicalConnectionQuality.Disconnected || module.BasicConnectionStatus == PhysicalConnectionQuality.Failing) {
                DrawingMode = DrawMode.CableDisconnect;
                return;
            }
            switch(module.CellStatus) {
                case Cell_State.Unknown:
                case Cell_State.RegistrationDenied:
                    DrawingMode = DrawMode.Error;
                    return;
                case Cell_State.NotRegistered:
                    DrawingMode = DrawMode.Connecting_2;
                    return;
            }
            // Readings outside 0 to 31 are shown as Error, even when both links are up; for
            // example, 99 gives Error.
            if(module.CellSignalStrength < 0 || module.CellSignalStrength > 31) {
                DrawingMode = DrawMode.Error;
                return;
            }
            // Counts how many of the APN and cell-server links are up. None gives Connecting_4 and
            // one gives Connecting_7. Signal bars appear only when both are up.
            int count = 0;
            if(module.IsAPNConnected) {
                count++;
            }
            if(module.IsCellServerConnected) {
                count++;
            }
            if(count == 0) {
                DrawingMode = DrawMode.Connecting_4;
                return;
            }
            if(count == 1) {
                DrawingMode = DrawMode.Connecting_7;
                return;
            }
            // Signal strength maps to bars in steps of six: 0 gives OK_0, 1–5 OK_1, 6–11 OK_2,
            // 12–17 OK_3, 18–23 OK_4, and 24–31 OK_5. For example, a strength of 15 with both
            // links up gives OK_3.
            if(module.CellSignalStrength == 0) {
                DrawingMode = DrawMode.OK_0;
                return;
            }
            if(module.CellSignalStrength < 6) {
                DrawingMode = DrawMode.OK_1;
                return;
            }
            if(module.CellSignalStrength < 12) {
                DrawingMode = DrawMode.OK_2;
                return;
            }
            if(module.CellSignalStrength < 18) {
                DrawingMode = DrawMode.OK_3;
                return;
            }
            if(module.CellSignalStrength < 24) {
                DrawingMode = DrawMode.OK_4;
                return;
            }
            DrawingMode = DrawMode.OK_5;
        }
        /// <summary>
        /// base.OnPaint runs first so any Paint handlers still fire before the icon is drawn.
        /// </summary>
        protected override void OnPaint(PaintEventArgs pe) {
            base.OnPaint(pe);

            Graphics graphics = pe.Graphics;
            // The image is disposed after each draw, and GetImage is called again on every paint.
            using(Image img = GetImage()) {
                // Scales the bitmap to the full client area whatever the bitmap's own size, so the
                // control's size decides the drawn size.
                graphics.DrawImage(img, 0, 0, ClientSize.Width, ClientSize.Height);
            }
        }
        /// <summary>
        /// Container created by InitializeComponent and released in Dispose.
        /// </summary>
        private IContainer components;

        /// <summary>
        /// Managed components are released only on an explicit Dispose, not when running from a
        /// finalizer; the base class then releases the control itself.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if(disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Called from the constructor before anything else, so components is never null once
        /// construction finishes.
        /// </summary>
        void InitializeComponent() {
            components = new Container();
        }
    }
}
