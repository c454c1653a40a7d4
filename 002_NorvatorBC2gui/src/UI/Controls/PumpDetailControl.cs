/*
 * Shows one pump at a time and turns the user's button presses into requests on Program.Data.
 * Populate must run first: it stores the pump, seeds the local speed and cruise selections,
 * rebuilds the main-value rows and swaps in the cached valve controls. After that, every
 * Program.OnBlink redraws labels, command colours, values and valves from the pump's fields. Speed
 * and cruise are chosen locally with step buttons and only sent by the SET buttons. On/off valves
 * that are not immediate-action are held as dirty until the send button is pressed. Each command
 * request carries a callback that records the command on the pump.
 */
using Norvator.BC2gui.UI.Dialogs;
using Norvator.Common;
using Norvator.Common.Comm;
using Norvator.Common.Data;
using Norvator.Common.UI.Controls;
using Norvator.Common.UI.Forms;
using Norvator.Common.UI.Themes;
using Norvator.Common.Utils;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Norvator.BC2gui.UI.Controls
{
    /// <summary>
    /// Detail view of the selected pump: its main values and every command the user can give it.
    /// Commands go to Program.Data; the view follows the pump on each Program.OnBlink.
    /// </summary>
    public partial class PumpDetailControl : BaseControl, IThemeable
    {
        private const int RPM_STEP = 25;
        private const int STEP_REPEAT_DELAY = 400;
        private const int STEP_REPEAT_INTERVAL = 100;

        private Pump pump;
        /// <summary>
        /// Local speed choice shown in rpmValueLabel; it changes only through StepRPM and Populate,
        /// and goes out only through SetSpeed.
        /// </summary>
        private int selectedRPM = StaticProperties.MIN_RPM;
        /// <summary>
        /// Local cruise selections, kept in 0..255 by StepCruise so the casts in
        /// cruiseSetButton_Click never wrap.
        /// </summary>
        private int cruiseMin;
        private int cruiseMax;

        /// <summary>
        /// Valve controls are made once per valve and kept, because an ExtendedOutputControl stays
        /// subscribed to its valve and data point for good.
        /// </summary>
        private readonly Dictionary<Valve, Control> valveControls = new Dictionary<Valve, Control>();
        /// <summary>
        /// One entry per row in meterPanel, in the same order; PopulateMainValues rebuilds both
        /// together.
        /// </summary>
        private readonly List<MainValue> mainValues = new List<MainValue>();

        /// <summary>
        /// A step button steps once when pressed and then repeats until the release, which the
        /// message handler sees wherever the touch ends.
        /// </summary>
        private readonly Dictionary<Control, Action> stepActions;
        /// <summary>
        /// The action of the step button pressed last; stepTimer_Tick repeats it.
        /// </summary>
        private Action stepAction;
        private MessageHandler stepRelease;

        private class MainValue
        {
            public DataPoint Point;
            public Label Value;
            public Norvator.Common.UI.Controls.Meter.MeterControl Meter;
            public BaseButton Silence;
        }

        public PumpDetailControl()
        {
            InitializeComponent();

            messageTextBox.MaxLength = DataDaemon.MAX_MESSAGE_LENGTH;
            // Each step button maps to its step; the cruise lambdas pass the fields by ref, so the
            // field itself is changed, not a copy.
            stepActions = new Dictionary<Control, Action>
            {
                [rpmDownButton] = () => StepRPM(-RPM_STEP),
                [rpmUpButton] = () => StepRPM(RPM_STEP),
                [cruiseMinDownButton] = () => StepCruise(ref cruiseMin, -1),
                [cruiseMinUpButton] = () => StepCruise(ref cruiseMin, 1),
                [cruiseMaxDownButton] = () => StepCruise(ref cruiseMax, -1),
                [cruiseMaxUpButton] = () => StepCruise(ref cruiseMax, 1),
            };
            foreach (Control button in stepActions.Keys)
            {
                button.MouseDown += StepButton_MouseDown;
            }

            Program.OnBlink += Program_OnBlink;
        }

        public bool ThemeExempt { get; set; }

        /// <summary>
        /// Shows the pump and turns the control on; the designer of the main form starts it
        /// disabled.
        /// </summary>
        public void Populate(Pump pump)
        {
            this.pump = pump;

            nameLabel.Text = pump.NameAndID;
            // A pump with no commanded speed starts the selector at MIN_RPM; otherwise the
            // commanded speed is shown, clamped through LimitRPM.
            selectedRPM = pump.CommandedRPM > 0 ? LimitRPM(pump.CommandedRPM) : StaticProperties.MIN_RPM;
            // A pressure the EC has not reported starts the selector at 0.
            cruiseMin = pump.PressureMinReportedByEC ?? 0;
            cruiseMax = pump.PressureMaxReportedByEC ?? 0;
            // MainForm selects the first pump before it starts the pumps' PUMP/STIR machines, which
            // exist by the time a button is pressed.
            pumpStirPanel.Visible = pump.ResumeRecircEnabled;

            PopulateMainValues();
            PopulateValves();

            Enabled = true;
            ApplyTheme(ThemeCollection.CurrentTheme);
        }

        #region Engine commands

        internal void StartPump()
        {
            // The confirmation is asked only when the pump collection's setting requires it; a
            // cancelled dialog sends nothing.
            if (Program.Pumps.ConfirmStart && !Confirm("Start", $"Start {pump.Name}?", SecureConfirmForm.Severity.Warning))
            {
                return;
            }
            // The callback captures this local copy, so it marks the pump the command was sent to
            // even if Populate later switches the field to another pump.
            Pump p = pump;
            // The callback clears earlier command flags before setting this one, so only one
            // command is marked on the pump at a time.
            Program.Data.RequestStart(p.ID, () => { p.ResetCommands(); p.CommandedToStart = true; });
            Program.Beep();
        }

        internal void StopPump()
        {
            if (Program.Pumps.ConfirmStop && !Confirm("Stop", $"Stop {pump.Name}?", SecureConfirmForm.Severity.High))
            {
                return;
            }
            Pump p = pump;
            Program.Data.RequestEngineStop(p.ID, () => { p.ResetCommands(); p.CommandedToStop = true; });
            Program.Beep();
        }

        internal void IdlePump()
        {
            if (Program.Pumps.ConfirmIdle && !Confirm("Idle", $"Idle {pump.Name}?", SecureConfirmForm.Severity.Warning))
            {
                return;
            }
            Pump p = pump;
            Program.Data.RequestEngineIdle(p, () => { p.ResetCommands(); p.CommandedToIdle = true; });
            Program.Beep();
        }

        /// <summary>
        /// A speed outside MIN_RPM..MAX_RPM is clamped to the nearer limit.
        /// </summary>
        internal static int LimitRPM(int rpm)
        {
            return Math.Min(Math.Max(rpm, StaticProperties.MIN_RPM), StaticProperties.MAX_RPM);
        }

        internal void SetSpeed(int rpm)
        {
            rpm = LimitRPM(rpm);
            Pump p = pump;
            // rpm is clamped before capture, so the value sent and the value recorded as
            // CommandedRPM are the same.
            Program.Data.RequestSpeedUpdate(p, rpm, () => { p.ResetCommands(); p.CommandedRPM = rpm; });
        }

        internal void SetCruise(byte pressureMin, byte pressureMax)
        {
            Pump p = pump;
            Program.Data.RequestCruiseUpdate(p, pressureMin, pressureMax, () => { p.ResetCommands(); p.CommandedToCruise = true; });
        }

        internal void StepRPM(int delta)
        {
            // For example, with MIN_RPM as the lower limit, MIN_RPM + 10 stepped down by 25 clamps
            // back to MIN_RPM; nothing is sent until rpmSetButton is pressed.
            selectedRPM = LimitRPM(selectedRPM + delta);
            rpmValueLabel.Text = selectedRPM.ToString();
        }

        /// <summary>
        /// Cruise pressures are sent as bytes, so they stay within 0..255.
        /// </summary>
        private void StepCruise(ref int value, int delta)
        {
            // For example, 255 + 1 stays 255 and 0 - 1 stays 0; both labels are rewritten because
            // the ref hides which field changed.
            value = Math.Min(Math.Max(value + delta, byte.MinValue), byte.MaxValue);
            cruiseMinLabel.Text = cruiseMin.ToString();
            cruiseMaxLabel.Text = cruiseMax.ToString();
        }

        private void startButton_Click(object sender, EventArgs e)
        {
            StartPump();
        }

        private void stopButton_Click(object sender, EventArgs e)
        {
            StopPump();
        }

        private void idleButton_Click(object sender, EventArgs e)
        {
            IdlePump();
        }

        private void rpmSetButton_Click(object sender, EventArgs e)
        {
            SetSpeed(selectedRPM);
        }

        private void cruiseSetButton_Click(object sender, EventArgs e)
        {
            SetCruise((byte)cruiseMin, (byte)cruiseMax);
        }

        private void StepButton_MouseDown(object sender, MouseEventArgs e)
        {
            // The first step happens at the press itself; the timer then waits 400 ms before
            // repeating, so a short tap steps once.
            stepAction = stepActions[(Control)sender];
            stepAction();
            stepTimer.Interval = STEP_REPEAT_DELAY;
            stepTimer.Start();
        }

        private void stepTimer_Tick(object sender, EventArgs e)
        {
            // From the first tick on the interval is 100 ms; held for about one second, the RPM
            // buttons step roughly 8 times, about 200 RPM.
            stepTimer.Interval = STEP_REPEAT_INTERVAL;
            stepAction();
        }

        private void PumpDetailControl_Load(object sender, EventArgs e)
        {
            // The handles are read here, at load, because reading Handle creates the window handle
            // if it does not yet exist; the filter is added application-wide so the release stops
            // stepTimer wherever it happens.
            stepRelease = new MessageHandler(stepActions.Keys.Select(x => x.Handle).ToList(), this, stepTimer.Stop);
            Application.AddMessageFilter(stepRelease);
        }

        private void pumpButton_Click(object sender, EventArgs e)
        {
            pump.PumpStir.Pump();
        }

        private void stirButton_Click(object sender, EventArgs e)
        {
            pump.PumpStir.Stir();
        }

        #endregion

        #region Text and kill power

        /// <summary>
        /// An empty message is not sent.
        /// </summary>
        internal void SendText(string message)
        {
            // Whitespace-only text counts as empty too.
            if (string.IsNullOrWhiteSpace(message))
            {
                return;
            }
            if (!Confirm("Send Message", $"Send this message to {pump.Name}?\r\n\r\n{message}", SecureConfirmForm.Severity.Warning))
            {
                return;
            }
            // The box is cleared only after a confirmed send; a cancelled dialog keeps the typed
            // text.
            Program.Data.RequestText(pump.ID, message);
            messageTextBox.Clear();
        }

        internal void KillPower()
        {
            if (!Confirm("Kill Power", $"Kill the power to {pump.Name}?", SecureConfirmForm.Severity.High))
            {
                return;
            }
            Program.Data.RequestKillPower(pump.ID);
        }

        private void sendTextButton_Click(object sender, EventArgs e)
        {
            SendText(messageTextBox.Text);
        }

        private void killPowerButton_Click(object sender, EventArgs e)
        {
            KillPower();
        }

        private static bool Confirm(string title, string message, SecureConfirmForm.Severity severity)
        {
            // The dialog is disposed on return; only OK counts as a confirmation, so closing it
            // any other way answers no.
            using (var confirm = new SecureConfirmForm(title, message, SecureConfirmForm.Type.Confirm, severity))
            {
                confirm.StartPosition = FormStartPosition.CenterScreen;
                return confirm.ShowDialog() == DialogResult.OK;
            }
        }

        #endregion

        #region Valves

        private void PopulateValves()
        {
            // Clear does not dispose, so the kept controls can be shown again later.
            valvePanel.Controls.Clear();
            // A valve seen before gets its existing control back, so switching pumps never makes a
            // second control for the same valve.
            foreach (Valve valve in pump.Valves)
            {
                Control control;
                if (!valveControls.TryGetValue(valve, out control))
                {
                    control = valve.IsProportional ? MakeOutputControl(pump, valve) : MakeValveButton(valve);
                    valveControls.Add(valve, control);
                }
                valvePanel.Controls.Add(control);
            }
            // The send button only matters for valves that are queued rather than sent at once.
            sendValvesButton.Visible = pump.Valves.Exists(x => !x.ImmediateAction);
        }

        /// <summary>
        /// Valve index n reports its position as ActuatorPosition(n + 1), shown on the valve
        /// button when the valve asks for it.
        /// </summary>
        private ExtendedOutputControl MakeOutputControl(Pump pump, Valve valve)
        {
            DataPoint position = null;
            if (valve.ShowActuatorPositionAsFeedback)
            {
                // For example, Index 0 reads ActuatorPosition1 and Index 2 reads two entries past
                // it; if the pump has no such data point, position stays null.
                pump.Data.TryGetValue((DataTypes)((int)DataTypes.ActuatorPosition1 + valve.Index), out position);
            }
            var control = new ExtendedOutputControl(pump, valve, position);
            control.DialogRequired += OutputControl_DialogRequired;
            // The lambda captures the pump parameter, not the field, so a sync always goes to the
            // pump this control was made for.
            control.OnOutputControlSync += (s, e) => Program.Data.RequestExtendedOutput(pump.ID, pump, e.Valve);
            return control;
        }

        private BaseButton MakeValveButton(Valve valve)
        {
            var button = new BaseButton
            {
                Font = new Font("Segoe UI", 12F, FontStyle.Bold, GraphicsUnit.Point, 0),
                Size = new Size(297, 60),
                Tag = valve,
            };
            button.Click += (s, e) => ToggleValve(valve);
            return button;
        }

        /// <summary>
        /// Switches an on/off valve between Open and Closed. An immediate-action valve is sent at
        /// once; any other waits for the send button.
        /// </summary>
        internal void ToggleValve(Valve valve)
        {
            // A valve in timeout ignores presses, and its desired state stays as it is.
            if (valve.IsInTimeout())
            {
                return;
            }
            // Any desired state other than Open becomes Open.
            valve.DesiredState = valve.DesiredState == ValveState.Open ? ValveState.Closed : ValveState.Open;
            if (valve.ImmediateAction)
            {
                Program.Data.RequestSetValves(pump.ID, pump, valve);
            }
            // Redrawn at once so the prepped colour shows without waiting for the next blink.
            RefreshValves(ThemeCollection.CurrentTheme);
        }

        /// <summary>
        /// Sends every changed valve that is not immediate-action: on/off valves in a valve
        /// packet, proportional ones in an extended output packet.
        /// </summary>
        internal void SendQueuedValves()
        {
            // The two kinds are checked separately so a packet is only sent for a kind that has
            // changes.
            bool onOff = pump.Valves.Exists(x => !x.ImmediateAction && !x.IsProportional && x.IsDirty());
            bool proportional = pump.Valves.Exists(x => !x.ImmediateAction && x.IsProportional && x.IsDirty());
            if (onOff)
            {
                Program.Data.RequestSetValves(pump.ID, pump, null);
            }
            if (proportional)
            {
                Program.Data.RequestExtendedOutput(pump.ID, pump, null);
            }
        }

        private void sendValvesButton_Click(object sender, EventArgs e)
        {
            SendQueuedValves();
        }

        /// <summary>
        /// The dialog's direction and speed become the control's desired state; its speed is in
        /// user percent and goes out as the command value of that direction.
        /// </summary>
        private void OutputControl_DialogRequired(object sender, ExtendedOutputDialogRequestedEventArgs e)
        {
            using (var dialog = new SetExtendedOutputDialog(e.Pump, e.Valve))
            {
                dialog.StartPosition = FormStartPosition.CenterScreen;
                // The fields below are filled even when the dialog is cancelled; Cancel tells the
                // control whether to use them.
                e.Cancel = dialog.ShowDialog() != DialogResult.OK;
                e.DesiredState = dialog.SelectedValveState;
                if (dialog.SelectedValveState == ValveState.Open)
                {
                    // Open uses command value A and Closed command value B; any other state leaves
                    // DesiredSpeed as it was.
                    e.DesiredSpeed = e.Valve.ExtendedOutputMapToCommandValueA(dialog.SelectedSpeed);
                }
                else if (dialog.SelectedValveState == ValveState.Closed)
                {
                    e.DesiredSpeed = e.Valve.ExtendedOutputMapToCommandValueB(dialog.SelectedSpeed);
                }
                // When settings changed, the control is told to rebuild its shortcuts and the
                // config is saved.
                e.PopulateShortcuts = dialog.SettingsChanged;
                if (dialog.SettingsChanged)
                {
                    Program.SaveConfig();
                }
            }
        }

        private void RefreshValves(Theme theme)
        {
            foreach (Control control in valvePanel.Controls)
            {
                var valve = control.Tag as Valve;
                if (valve == null)
                {
                    continue;
                }
                string state = valve.StateText(valve.CurrentState);
                // A state with no text shows as "???" so the button never reads as just the name.
                control.Text = $"{valve.Name}: {(state.Length > 0 ? state : "???")}";
                // A dirty valve shows the prepped colour before its current state, so a queued
                // change is always visible.
                if (valve.IsDirty())
                {
                    SetColors(control, theme.PreppedValveBackColor, theme.PreppedValveForeColor);
                }
                else if (valve.CurrentState == ValveState.Open)
                {
                    // The colour set is chosen by the valve's configured colour state.
                    SetColors(control, theme.OpenValveBackColors[valve.OpenStateColor.State], theme.OpenValveForeColors[valve.OpenStateColor.State]);
                }
                else if (valve.CurrentState == ValveState.Closed)
                {
                    SetColors(control, theme.ClosedValveBackColors[valve.CloseStateColor.State], theme.ClosedValveForeColors[valve.CloseStateColor.State]);
                }
                else
                {
                    SetColors(control, theme.BackColor, theme.ForeColor);
                }
            }

            // The send button turns prepped while any queued valve is still unsent.
            if (pump.Valves.Exists(x => !x.ImmediateAction && x.IsDirty()))
            {
                SetColors(sendValvesButton, theme.PreppedValveBackColor, theme.PreppedValveForeColor);
            }
            else
            {
                SetColors(sendValvesButton, theme.BackColor, theme.ForeColor);
            }
        }

        #endregion

        #region Main values

        private void PopulateMainValues()
        {
            // The rows are copied to a list first because disposing a row removes it from
            // meterPanel.Controls while it is being enumerated.
            foreach (Control row in meterPanel.Controls.Cast<Control>().ToList())
            {
                row.Dispose();
            }
            mainValues.Clear();

            foreach (DataPoint dp in pump.AllDataPoints.Where(x => x.ShowInMain))
            {
                var value = new MainValue
                {
                    Point = dp,
                    Value = new Label
                    {
                        Location = new Point(150, 0),
                        Size = new Size(140, 30),
                        Font = new Font("Segoe UI", 14F, FontStyle.Bold),
                        TextAlign = ContentAlignment.MiddleRight,
                    },
                    Silence = new BaseButton
                    {
                        Name = "silence" + dp.ID,
                        Location = new Point(296, 0),
                        Size = new Size(110, 30),
                        Font = new Font("Segoe UI", 9F, FontStyle.Bold),
                        ImageAlign = ContentAlignment.MiddleLeft,
                        TextAlign = ContentAlignment.MiddleRight,
                    },
                };
                // Each press flips the point's silenced flag; the button's look follows on the
                // next refresh.
                value.Silence.Click += (s, e) => dp.Silenced = !dp.Silenced;

                // Layout of a row: name at x 0 to 150, value at 150 to 290, silence button at 296
                // to 406 on the top line, and the meter below at y 36.
                var row = new Panel { Size = new Size(410, 66), Margin = new Padding(0, 0, 0, 6) };
                row.Controls.Add(new Label
                {
                    Location = new Point(0, 0),
                    Size = new Size(150, 30),
                    Font = new Font("Segoe UI", 12F),
                    Text = dp.ID.GetDescription(),
                    TextAlign = ContentAlignment.MiddleLeft,
                });
                row.Controls.Add(value.Value);
                row.Controls.Add(value.Silence);
                // A point with no range, such as Min and Max both 0, gets no meter, and its
                // MainValue.Meter stays null.
                if (dp.Max > dp.Min)
                {
                    value.Meter = new Norvator.Common.UI.Controls.Meter.MeterControl
                    {
                        Location = new Point(0, 36),
                        Size = new Size(406, 26),
                        Minimum = dp.Min,
                        Maximum = dp.Max,
                    };
                    row.Controls.Add(value.Meter);
                }
                meterPanel.Controls.Add(row);
                mainValues.Add(value);
            }
        }

        /// <summary>
        /// Values in their rule's colour; the silence button shows while the rule sounds an alarm.
        /// </summary>
        private void RefreshMainValues(Theme theme)
        {
            foreach (MainValue value in mainValues)
            {
                DataPoint dp = value.Point;
                DisplayRule rule;
                // A rule in the Default state counts as no rule, so the value keeps the theme's
                // colour and the meter gets no colour override.
                bool hasRule = dp.EvaluateRules(out rule) && rule.Condition.State != DisplayConditionState.Default;
                Color color = hasRule ? theme.MetricValues[rule.Condition.State] : theme.ForeColor;

                value.Value.ForeColor = color;
                // A point with no value shows "---", and its meter falls to Min.
                value.Value.Text = dp.Value != null ? $"{dp.FormatValue(dp.Value.Value)} {dp.Units.GetDescription()}" : "---";
                if (value.Meter != null)
                {
                    value.Meter.ForeColor = theme.MeterForeColor;
                    value.Meter.BackColor = theme.MeterBackColor;
                    value.Meter.DisplayColor = hasRule ? color : (Color?)null;
                    value.Meter.Value = dp.ValueWithoutUnits ?? dp.Min;
                }

                // Visibility only asks whether the rule sounds an alarm, not whether its state is
                // Default.
                value.Silence.Visible = rule != null && rule.Alarm;
                // The icon is keyed by "not silenced", so a silenced point shows the other icon.
                value.Silence.Image = theme.SoundIcons[!dp.Silenced];
                value.Silence.Text = dp.Silenced ? "SILENCED" : "SILENCE";
                SetColors(value.Silence, theme.BackColor, theme.ForeColor);
            }
        }

        #endregion

        #region State and theme

        /// <summary>
        /// The engine state as the pump last reported it.
        /// </summary>
        internal static string EngineStateText(Pump pump)
        {
            // A pump that has never sent data is reported as such, whatever its flags say.
            if (pump.TimeLastReceivedData == DateTimeOffset.MinValue)
            {
                return "NO DATA";
            }
            // The earlier flag wins: a pump reporting both Stop and Idle reads "STOPPED", and one
            // that is Idle with PowerDown reads "IDLE, POWER DOWN".
            string text = pump.Stop ? "STOPPED" : pump.Start ? "STARTING" : pump.AutoCruise ? "CRUISE" : pump.Idle ? "IDLE" : "RUNNING";
            if (pump.PowerDown)
            {
                text += ", POWER DOWN";
            }
            if (pump.FaultEngine)
            {
                text += ", ENGINE FAULT";
            }
            if (pump.FaultBC2)
            {
                text += ", BC2 FAULT";
            }
            return text;
        }

        private void Program_OnBlink(object sender, EventArgs e)
        {
            // OnBlink is subscribed in the constructor, so it fires before Populate has set a
            // pump.
            if (pump != null)
            {
                RefreshPump(ThemeCollection.CurrentTheme);
            }
        }

        private void RefreshPump(Theme theme)
        {
            stateLabel.Text = EngineStateText(pump);
            // The selector labels are rewritten from the local fields, so unsent selections
            // survive each refresh.
            rpmValueLabel.Text = selectedRPM.ToString();
            cruiseMinLabel.Text = cruiseMin.ToString();
            cruiseMaxLabel.Text = cruiseMax.ToString();
            if (pump.PumpStir != null)
            {
                pumpStirLabel.Text = pump.PumpStir.CurrentState.ToString();
            }
            SetCommandColors(theme);
            RefreshMainValues(theme);
            RefreshValves(theme);
        }

        /// <summary>
        /// The buttons show the commanded state with the tile's colours: blinking while a command
        /// is on its way, steady once the pump reports it.
        /// </summary>
        private void SetCommandColors(Theme theme)
        {
            // Read once so all buttons use the same phase during this pass.
            bool blink = Program.Blink;

            // Each button is reset to the base colours first, then overridden by the first
            // matching case, so a pump with no state keeps the plain look.
            SetColors(startButton, theme.BackColor, theme.ForeColor);
            // A start countdown takes precedence over a start that was only commanded.
            if (pump.Starting)
            {
                SetColors(startButton, theme.StartCountDownBackColor[blink], theme.StartCountDownForeColor[blink]);
            }
            else if (pump.CommandedToStart)
            {
                SetColors(startButton, theme.StartingBackColor[blink], theme.StartingForeColor[blink]);
            }

            SetColors(stopButton, theme.BackColor, theme.ForeColor);
            if (pump.GoingToStop)
            {
                SetColors(stopButton, theme.StoppingBackColor[blink], theme.StoppingForeColor[blink]);
            }
            else if (pump.CommandedToStop && !pump.Stop)
            {
                SetColors(stopButton, theme.CommandedToStopBackColor[blink], theme.CommandedToStopForeColor[blink]);
            }
            else if (pump.Stop)
            {
                SetColors(stopButton, theme.StoppedBackColor, theme.StoppedForeColor);
            }

            SetColors(idleButton, theme.BackColor, theme.ForeColor);
            if (pump.CommandedToIdle && !pump.Idle)
            {
                SetColors(idleButton, theme.CommandedToIdleBackColor[blink], theme.CommandedToIdleForeColor[blink]);
            }
            else if (pump.Idle)
            {
                SetColors(idleButton, theme.IdlingBackColor, theme.IdlingForeColor);
            }

            SetColors(rpmSetButton, theme.BackColor, theme.ForeColor);
            // A commanded speed not yet reached blinks; once the engine reports it, the colour is
            // steady.
            if (pump.CommandedRPM > 0 && !pump.EngineAtCommandedSpeed)
            {
                SetColors(rpmSetButton, theme.GoingToRunBackColor[blink], theme.GoingToRunForeColor[blink]);
            }
            else if (pump.CommandedRPM > 0)
            {
                SetColors(rpmSetButton, theme.CommandedSpeedRunningBackColor, theme.CommandedSpeedRunningForeColor);
            }
            rpmSetButton.Text = pump.CommandedRPM > 0 ? $"SET ({pump.CommandedRPM})" : "SET SPEED";

            SetColors(cruiseSetButton, theme.BackColor, theme.ForeColor);
            if (pump.CommandedToCruise && !pump.AutoCruise)
            {
                SetColors(cruiseSetButton, theme.GoingToCruiseBackColor[blink], theme.GoingToCruiseForeColor[blink]);
            }
            else if (pump.AutoCruise)
            {
                SetColors(cruiseSetButton, theme.CruisingBackColor, theme.CruisingForeColor);
            }
        }

        private static void SetColors(Control control, Color back, Color fore)
        {
            control.BackColor = back;
            control.ForeColor = fore;
        }

        public void ApplyTheme(Theme theme)
        {
            if (ThemeExempt)
            {
                return;
            }

            // The recursive pass resets every button to the base colours, so RefreshPump runs
            // after it to put the state colours back.
            ApplyThemeRecursive(this, theme);
            if (pump != null)
            {
                RefreshPump(theme);
            }
        }

        private static void ApplyThemeRecursive(Control root, Theme theme)
        {
            root.ForeColor = theme.ForeColor;
            root.BackColor = theme.BackColor;
            foreach (Control control in root.Controls)
            {
                // A child that themes itself is handed the theme and not descended into, so its
                // own colouring is not overwritten.
                if (control is IThemeable themeable)
                {
                    themeable.ApplyTheme(theme);
                }
                else
                {
                    ApplyThemeRecursive(control, theme);
                }
            }
        }

        #endregion
    }
}
