/*
 * A modal WinForms dialog for choosing a valve's direction (A, Stop or B) and a speed in percent,
 * and for managing seven output presets of that valve: one each for A, Stop and B, and four
 * favourites. The constructor snapshots the presets, binds their shortcut switches, subscribes to
 * preset and valve events, checks the radio button that matches the valve's known state and starts
 * a blink timer. Each user action changes the shared selectedValveState or selectedSpeed, or
 * writes a preset, and then calls Populate. Populate redraws the page, the labels, the preset
 * buttons, the stop-before-reverse warning and the theme colours. The choice is exposed through
 * SelectedValveState, SelectedSpeed and SettingsChanged, and Dispose detaches every handler the
 * constructor added to the valve.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Norvator.Common.Utils;
using Norvator.Common.Data;
using Norvator.Common.UI.Controls;
using Norvator.Common.UI.Forms;
using Norvator.Common.UI.Themes;
using Norvator.BC2gui.UI.Controls;

namespace Norvator.BC2gui.UI.Dialogs {
    /// <summary>
    /// A themed dialog built on ShadowForm. Its whole state lives in the selection fields below and
    /// in the valve's preset objects, which it edits in place.
    /// </summary>
    [ComVisible(false)]
    public class SetExtendedOutputDialog : ShadowForm, IThemeable {

        /// <summary>
        /// Used only to fill the pump name into the title.
        /// </summary>
        private Pump pump;
        /// <summary>
        /// Source of the current state, the reported speeds, the state texts and colours, the seven
        /// presets and the stop-reverse rule. Every Load and Save button works directly on this
        /// object's presets.
        /// </summary>
        private Valve valve;

        /// <summary>
        /// Stays Stop when the valve state is Unknown, because then no radio button is checked and
        /// the CheckedChanged handler never runs.
        /// </summary>
        private ValveState selectedValveState = ValveState.Stop;

        /// <summary>
        /// Upper and lower bounds of selectedSpeed in percent. IncrementSpeed and the MIN and MAX
        /// buttons keep the value inside them.
        /// </summary>
        private const byte MAX_SPEED = 100;
        private const byte MIN_SPEED = 0;
        /// <summary>
        /// One speed value shared by tab A and tab B. It stays 0 unless the valve reports a running
        /// speed when the dialog opens.
        /// </summary>
        private int selectedSpeed;

        /// <summary>
        /// Copies of the valve's presets, taken in the constructor before any edit. SettingsChanged
        /// compares them with the live presets, because Save and the shortcut switches write into
        /// the valve's presets right away.
        /// </summary>
        private OutputPreset originalPresetA;
        private OutputPreset originalPresetStop;
        private OutputPreset originalPresetB;
        private OutputPreset originalPreset1;
        private OutputPreset originalPreset2;
        private OutputPreset originalPreset3;
        private OutputPreset originalPreset4;

        /// <summary>
        /// Countdown of remaining blink ticks for favourites 1 to 4, in index order 0 to 3. The Fav
        /// buttons set an entry to 5 and BlinkTimer_Tick counts it down to 0.
        /// </summary>
        private int[] presetBlink = new int[] { 0, 0, 0, 0 };
        private Timer blinkTimer;

        /// <summary>
        /// The popup with the four favourite slots. It is hosted in savePresetContext and opened by
        /// the Save Preset button.
        /// </summary>
        private SaveOutputPresetMenu savePresetMenu;
        private CustomContextContainer savePresetContext;

        /// <summary>
        /// Gets the selected direction.
        /// </summary>
        public ValveState SelectedValveState {
            get {
                return selectedValveState;
            }
        }

        /// <summary>
        /// Gets the selected speed.
        /// </summary>
        public int SelectedSpeed {
            get {
                return selectedSpeed;
            }
        }

        /// <summary>
        /// True as soon as any of the seven live presets no longer equals its snapshot under
        /// OutputPreset.Equals. cancelButton_Click does not restore the snapshots, so edits made
        /// before a Cancel still show up here.
        /// </summary>
        public bool SettingsChanged { 
            get {
                if (!originalPresetA.Equals(valve.ExtendedOutputPresetA) ||
                    !originalPresetStop.Equals(valve.ExtendedOutputPresetStop) ||
                    !originalPresetB.Equals(valve.ExtendedOutputPresetB) ||
                    !originalPreset1.Equals(valve.ExtendedOutputPreset1) ||
                    !originalPreset2.Equals(valve.ExtendedOutputPreset2) ||
                    !originalPreset3.Equals(valve.ExtendedOutputPreset3) ||
                    !originalPreset4.Equals(valve.ExtendedOutputPreset4)) {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Gets and sets whether this dialog is exempt from theme-wide styling.
        /// </summary>
        public bool ThemeExempt { get; set; } = false;

        /// <summary>
        /// Leaves pump and valve null and subscribes to nothing. Dispose therefore skips its
        /// unsubscribe block for a dialog built this way.
        /// </summary>
        public SetExtendedOutputDialog() {
            InitializeComponent();
        }

        /// <summary>
        /// The order of steps matters. Theme colours and snapshots are set before any radio button
        /// is checked, and checking one raises the CheckedChanged handler, which already calls
        /// Populate and ApplyTheme.
        /// </summary>
        public SetExtendedOutputDialog(Pump pump, Valve valve) {
            InitializeComponent();

            this.pump = pump;
            this.valve = valve;
            // The OK button's caption follows the valve's ImmediateAction flag. Closing with OK
            // only sets DialogResult.
            if (valve.ImmediateAction) {
                OKbutton.Text = "Send";
            } else {
                OKbutton.Text = "Queue";
            }

            // Removed again in Dispose. Until then every confirmation from the valve redraws the
            // dialog.
            this.valve.ValveConfirmation += Valve_ValveConfirmation;

            valve.GetCurrentKnownValveState(out ValveState currentState, out int currentSpeed);
            // currentSpeed is a share of 0..255; the dialog starts from the running speed in the
            // valve's user percent.
            if (currentSpeed > 0) {
                // An Open state takes side A's reported speed and A mapping. Any other state with
                // a positive speed takes side B's, so the dialog starts from the running value in
                // user percent.
                selectedSpeed = currentState == ValveState.Open ? valve.ExtendedOutputMapToUserValueA(valve.ReportedSpeedA.Value) : valve.ExtendedOutputMapToUserValueB(valve.ReportedSpeedB.Value);
            }

            // The designer text "{0}, {1}" serves as the template, so a pump "P1" and a valve "V2"
            // give the title "P1, V2".
            titleText.Text = string.Format(titleText.Text, pump.Name, valve.Name);

            // Replaces the designer captions "Direction A" and "Direction B" with the valve's own
            // state texts. GetPresetText uses the same texts.
            aRadioButton.Text = valve.OpenStateText;
            bRadioButton.Text = valve.CloseStateText;

            // Set before the first Populate, because ApplyTheme paints the tab pages and the
            // unselected radio buttons with the form's BackColor and ForeColor.
            BorderColor = ThemeCollection.CurrentTheme.DialogBorderColor;
            BackColor = ThemeCollection.CurrentTheme.DialogBackColor;
            ForeColor = ThemeCollection.CurrentTheme.DialogForeColor;

            // Snapshots are taken before the bindings and handlers exist, so they hold the presets
            // exactly as they were when the dialog opened.
            originalPresetA = new OutputPreset(valve.ExtendedOutputPresetA);
            originalPresetStop = new OutputPreset(valve.ExtendedOutputPresetStop);
            originalPresetB = new OutputPreset(valve.ExtendedOutputPresetB);
            originalPreset1 = new OutputPreset(valve.ExtendedOutputPreset1);
            originalPreset2 = new OutputPreset(valve.ExtendedOutputPreset2);
            originalPreset3 = new OutputPreset(valve.ExtendedOutputPreset3);
            originalPreset4 = new OutputPreset(valve.ExtendedOutputPreset4);

            // AppHelper ties each switch to its preset's "Shortcut" property. A change there
            // raises PropertyChanged, which OutputPreset_PropertyChanged handles below.
            AppHelper.BindCheckBox(presetAShortcutCheck, valve.ExtendedOutputPresetA, "Shortcut");
            AppHelper.BindCheckBox(presetStopShortcutCheck, valve.ExtendedOutputPresetStop, "Shortcut");
            AppHelper.BindCheckBox(presetBShortcutCheck, valve.ExtendedOutputPresetB, "Shortcut");
            AppHelper.BindCheckBox(presetFav1ShortcutCheck, valve.ExtendedOutputPreset1, "Shortcut");
            AppHelper.BindCheckBox(presetFav2ShortcutCheck, valve.ExtendedOutputPreset2, "Shortcut");
            AppHelper.BindCheckBox(presetFav3ShortcutCheck, valve.ExtendedOutputPreset3, "Shortcut");
            AppHelper.BindCheckBox(presetFav4ShortcutCheck, valve.ExtendedOutputPreset4, "Shortcut");

            // All seven presets feed one handler, which ignores every property except Shortcut.
            valve.ExtendedOutputPresetA.PropertyChanged += OutputPreset_PropertyChanged;
            valve.ExtendedOutputPresetB.PropertyChanged += OutputPreset_PropertyChanged;
            valve.ExtendedOutputPresetStop.PropertyChanged += OutputPreset_PropertyChanged;
            valve.ExtendedOutputPreset1.PropertyChanged += OutputPreset_PropertyChanged;
            valve.ExtendedOutputPreset2.PropertyChanged += OutputPreset_PropertyChanged;
            valve.ExtendedOutputPreset3.PropertyChanged += OutputPreset_PropertyChanged;
            valve.ExtendedOutputPreset4.PropertyChanged += OutputPreset_PropertyChanged;

            // Setting Checked raises directionButton_CheckedChanged, which updates
            // selectedValveState and calls Populate. For Unknown nothing changes, so the later
            // Populate call is the only refresh.
            switch (currentState) {
                case ValveState.Open:
                    aRadioButton.Checked = true;
                    break;
                case ValveState.Closed:
                    bRadioButton.Checked = true;
                    break;
                case ValveState.Stop:
                    stopRadioButton.Checked = true;
                    break;
            }

            // Runs for the dialog's lifetime and is disposed with it. Ticks do nothing while every
            // blink counter is zero.
            blinkTimer = new Timer(components);
            blinkTimer.Tick += BlinkTimer_Tick;
            // 250 ms per tick, so a blink count of 5 lasts 1.25 seconds.
            blinkTimer.Interval = 250;
            blinkTimer.Start();

            Populate();

            InitActionsMenu();
        }

        /// <summary>
        /// The valve may raise this event off the UI thread. In that case the call is queued onto
        /// the UI thread with BeginInvoke and runs again there, and only that second pass calls
        /// Populate. The handler redraws from the valve but leaves the user's selection as it is.
        /// </summary>
        private void Valve_ValveConfirmation(object sender, ValveConfirmationEventArgs e) {
            if (InvokeRequired) {
                BeginInvoke((MethodInvoker)(() => {
                    Valve_ValveConfirmation(sender, e);
                }));
                return;
            }
            Populate();
        }

        /// <summary>
        /// Each tick first decrements every nonzero counter and then colours its row by parity.
        /// Starting from 5 the ticks give 4 normal, 3 dark, 2 normal, 1 dark and 0 normal. That
        /// makes two dark flashes, and the row always ends in the form's BackColor.
        /// </summary>
        private void BlinkTimer_Tick(object sender, EventArgs e) {
            for (int i = 0; i < presetBlink.Length; i++) {
                if (presetBlink[i] > 0) {
                    presetBlink[i]--;
                    Control blinkControl = null;
                    switch (i) {
                        // Counter index 0 to 3 maps to the favourite rows panel4 to panel7.
                        case 0: blinkControl = panel4; break;
                        case 1: blinkControl = panel5; break;
                        case 2: blinkControl = panel6; break;
                        case 3: blinkControl = panel7; break;
                    }
                    if (presetBlink[i] % 2 == 0) {
                        blinkControl.BackColor = BackColor;
                    } else {
                        blinkControl.BackColor = ColorHelper.ChangeBrightness(BackColor, -0.5f);
                    }
                }
            }
        }

        /// <summary>
        /// Called last in the constructor. It builds the favourites popup and wires its four slot
        /// buttons. Each slot handler closes the popup before it writes the preset.
        /// </summary>
        private void InitActionsMenu() {
            savePresetMenu = new SaveOutputPresetMenu();
            savePresetContext = new CustomContextContainer(savePresetMenu);
            savePresetContext.Opening += SavePresetContext_Opening;

            savePresetMenu.fav1Button.Click += Fav1Button_Click;
            savePresetMenu.fav2Button.Click += Fav2Button_Click;
            savePresetMenu.fav3Button.Click += Fav3Button_Click;
            savePresetMenu.fav4Button.Click += Fav4Button_Click;
        }

        /// <summary>
        /// Stores the current direction and speed in favourite 1. The dialog's own buttons keep the
        /// speed within 0..100, so the byte cast fits. These writes raise PropertyChanged, which
        /// the handler ignores because they are not Shortcut changes. The blink is armed after
        /// Populate, so the button's new text appears before the first flash.
        /// </summary>
        private void Fav1Button_Click(object sender, EventArgs e) {
            savePresetContext.Close();
            valve.ExtendedOutputPreset1.Speed = (byte)SelectedSpeed;
            valve.ExtendedOutputPreset1.State = SelectedValveState;
            Populate();
            presetBlink[0] = 5;
        }

        /// <summary>
        /// Same as favourite 1, but for slot 2 with blink index 1 (panel5).
        /// </summary>
        private void Fav2Button_Click(object sender, EventArgs e) {
            savePresetContext.Close();
            valve.ExtendedOutputPreset2.Speed = (byte)SelectedSpeed;
            valve.ExtendedOutputPreset2.State = SelectedValveState;
            Populate();
            presetBlink[1] = 5;
        }

        /// <summary>
        /// Same as favourite 1, but for slot 3 with blink index 2 (panel6).
        /// </summary>
        private void Fav3Button_Click(object sender, EventArgs e) {
            savePresetContext.Close();
            valve.ExtendedOutputPreset3.Speed = (byte)SelectedSpeed;
            valve.ExtendedOutputPreset3.State = SelectedValveState;
            Populate();
            presetBlink[2] = 5;
        }

        /// <summary>
        /// Same as favourite 1, but for slot 4 with blink index 3 (panel7).
        /// </summary>
        private void Fav4Button_Click(object sender, EventArgs e) {
            savePresetContext.Close();
            valve.ExtendedOutputPreset4.Speed = (byte)SelectedSpeed;
            valve.ExtendedOutputPreset4.State = SelectedValveState;
            Populate();
            presetBlink[3] = 5;
        }

        private void SavePresetContext_Opening(object sender, CancelEventArgs e) {
            
        }

        /// <summary>
        /// The single redraw routine. It reads only the radio buttons, the selection fields and the
        /// valve. When no radio button is checked, the visible page stays as it was, which at
        /// startup is page A (SelectedIndex 0).
        /// </summary>
        private void Populate() {

            if (aRadioButton.Checked) {
                tabControl.SelectedTab = ATabPage;
            } else if (bRadioButton.Checked) {
                tabControl.SelectedTab = BTabPage;
            } else if (stopRadioButton.Checked) {
                tabControl.SelectedTab = StopTabPage;
            }            

            // Both tabs show the same number because selectedSpeed is shared between A and B.
            aSpeedLabel.Text = $"{SelectedSpeed} %";
            bSpeedLabel.Text = $"{SelectedSpeed} %";

            // Direction A
            presetALabel.Text = "";
            // The fixed slots get empty labels, because GetPresetText already puts the direction
            // text or STOP on their buttons. The favourites are relabelled FAV 1 to FAV 4,
            // replacing the designer's "Fav n".
            presetAGetButton.Text = GetPresetText(valve.ExtendedOutputPresetA);

            // Direction STOP
            presetStopLabel.Text = "";
            presetStopGetButton.Text = GetPresetText(valve.ExtendedOutputPresetStop);

            // Direction B
            presetBLabel.Text = "";
            presetBGetButton.Text = GetPresetText(valve.ExtendedOutputPresetB);

            // Fav 1
            presetFav1Label.Text = "FAV 1";
            presetFav1GetButton.Text = GetPresetText(valve.ExtendedOutputPreset1);

            // Fav 2
            presetFav2Label.Text = "FAV 2";
            presetFav2GetButton.Text = GetPresetText(valve.ExtendedOutputPreset2);

            // Fav 3
            presetFav3Label.Text = "FAV 3";
            presetFav3GetButton.Text = GetPresetText(valve.ExtendedOutputPreset3);

            // Fav 4
            presetFav4Label.Text = "FAV 4";
            presetFav4GetButton.Text = GetPresetText(valve.ExtendedOutputPreset4);

            // When valve.StopReverseCondition reports true for the selected state, both warning
            // panels appear and OK is disabled and shows image 0 of imageList1. Otherwise
            // ImageIndex -1 removes the image again.
            if (valve.StopReverseCondition(SelectedValveState)) { 
                AstopReverseWarningPanel.Visible = true;
                BstopReverseWarningPanel.Visible = true;
                OKbutton.Enabled = false;
                OKbutton.ImageIndex = 0;
            } else {
                AstopReverseWarningPanel.Visible = false;
                BstopReverseWarningPanel.Visible = false;
                OKbutton.Enabled = true;
                OKbutton.ImageIndex = -1;
            }

            // Runs on every redraw, so the highlighted radio button always matches the one that is
            // checked.
            ApplyTheme(ThemeCollection.CurrentTheme);

        }

        /// <summary>
        /// Stop gives "STOP". Open at speed 40 gives the open text followed by ": 40 %", and Open
        /// at speed 0 gives the open text alone. Closed is handled the same way with the close
        /// text. Any other state, such as Unknown, gives an empty string.
        /// </summary>
        private string GetPresetText(OutputPreset preset) {
            if (preset.State == ValveState.Stop) {
                return "STOP";
            } else if (preset.State == ValveState.Open) {
                if (preset.Speed != 0) {
                    return $"{valve.OpenStateText}: {preset.Speed} %";
                } else {
                    return valve.OpenStateText;
                }
            } else if (preset.State == ValveState.Closed) {
                if (preset.Speed != 0) {
                    return $"{valve.CloseStateText}: {preset.Speed} %";
                } else { 
                    return valve.CloseStateText;
                }
            } else { 
                return string.Empty;
            }
        }

        /// <summary>
        /// Only closes with Cancel. Presets already saved or shortcut switches already toggled stay
        /// changed on the valve.
        /// </summary>
        private void cancelButton_Click(object sender, EventArgs e) {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Closes with OK. The chosen direction and speed stay readable through SelectedValveState
        /// and SelectedSpeed.
        /// </summary>
        private void OKbutton_Click(object sender, EventArgs e) {
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Shared by all three radio buttons. Switching from one button to another raises
        /// CheckedChanged on both of them, so Populate may run twice, and both runs give the same
        /// result. When no button is checked, the previous state is kept.
        /// </summary>
        private void directionButton_CheckedChanged(object sender, EventArgs e) {
            if (aRadioButton.Checked) {
                selectedValveState = ValveState.Open;
            } else if (bRadioButton.Checked) {
                selectedValveState = ValveState.Closed;
            } else if (stopRadioButton.Checked) {
                selectedValveState = ValveState.Stop;
            }
            Populate();
        }

        /// <summary>
        /// The MIN and MAX buttons on tab A and on tab B set the same shared selectedSpeed.
        /// </summary>
        private void aMinButton_Click(object sender, EventArgs e) {
            selectedSpeed = MIN_SPEED;
            Populate();
        }

        private void bMinButton1_Click(object sender, EventArgs e) {
            selectedSpeed = MIN_SPEED;
            Populate();
        }

        private void aMaxButton_Click(object sender, EventArgs e) {
            selectedSpeed = MAX_SPEED;
            Populate();
        }

        private void bMaxButton_Click(object sender, EventArgs e) {
            selectedSpeed = MAX_SPEED;
            Populate();

        }

        /// <summary>
        /// Adds v and clamps the result to 0..100. For example, 95 + 10 gives 105, which becomes
        /// 100, and 3 - 10 gives -7, which becomes 0. The caller must run Populate afterwards.
        /// </summary>
        private void IncrementSpeed(int v) {
            selectedSpeed += v;
            if (selectedSpeed > MAX_SPEED) { 
                selectedSpeed = MAX_SPEED;
            }
            if (selectedSpeed < MIN_SPEED) {
                selectedSpeed = MIN_SPEED;
            }
        }

        /// <summary>
        /// Each step button on tab A has a twin on tab B with identical behaviour.
        /// </summary>
        private void aPlus10Button_Click(object sender, EventArgs e) {
            IncrementSpeed(10);
            Populate();
        }

        private void bPlus10Button_Click(object sender, EventArgs e) {
            IncrementSpeed(10);
            Populate();
        }

        private void aPlus1Button_Click(object sender, EventArgs e) {
            IncrementSpeed(1);
            Populate();
        }

        private void bPlus1Button_Click(object sender, EventArgs e) {
            IncrementSpeed(1);
            Populate();
        }

        private void aMinus1Button_Click(object sender, EventArgs e) {
            IncrementSpeed(-1);
            Populate();
        }

        private void bMinus1Button_Click(object sender, EventArgs e) {
            IncrementSpeed(-1);
            Populate();
        }

        private void aMinus10Button_Click(object sender, EventArgs e) {
            IncrementSpeed(-10);
            Populate();
        }

        private void bMinus10Button_Click(object sender, EventArgs e) {
            IncrementSpeed(-10);
            Populate();
        }

        private void presetAGetButton_Click(object sender, EventArgs e) {
            LoadPreset(valve.ExtendedOutputPresetA);
        }

        /// <summary>
        /// Checking a different radio button first raises CheckedChanged, which redraws with the
        /// old speed. The speed is set afterwards and Populate runs again. That second call is the
        /// only redraw when the button was already checked. A preset in Unknown state changes only
        /// the speed.
        /// </summary>
        private void LoadPreset(OutputPreset preset) { 

            if (preset.State == ValveState.Stop) {
                stopRadioButton.Checked = true;
            } else if (preset.State == ValveState.Open) {
                aRadioButton.Checked = true;
            } else if (preset.State == ValveState.Closed) {
                bRadioButton.Checked = true;
            }

            selectedSpeed = preset.Speed;

            Populate();
        }

        private void presetStopGetButton_Click(object sender, EventArgs e) {
            LoadPreset(valve.ExtendedOutputPresetStop);
        }

        private void presetBGetButton_Click(object sender, EventArgs e) {
            LoadPreset(valve.ExtendedOutputPresetB);
        }

        private void presetFav1GetButton_Click(object sender, EventArgs e) {
            LoadPreset(valve.ExtendedOutputPreset1);
        }

        private void presetFav2GetButton_Click(object sender, EventArgs e) {
            LoadPreset(valve.ExtendedOutputPreset2);
        }

        private void presetFav3GetButton_Click(object sender, EventArgs e) {
            LoadPreset(valve.ExtendedOutputPreset3);
        }

        private void presetFav4GetButton_Click(object sender, EventArgs e) {
            LoadPreset(valve.ExtendedOutputPreset4);
        }

        /// <summary>
        /// Opens the favourites popup anchored at the clicked button.
        /// </summary>
        private void savePreset_Click(object sender, EventArgs e) {
            Button b = sender as Button;
            savePresetContext.Show(b);
        }


        /// <summary>
        /// Only Shortcut changes can affect the limit that DoCheckboxEnableChecks enforces.
        /// </summary>
        private void OutputPreset_PropertyChanged(object sender, PropertyChangedEventArgs e) {
            if (e.PropertyName != "Shortcut") { 
                return;
            }
            DoCheckboxEnableChecks();
        }

        /// <summary>
        /// With four or more entries in valve.ValveShortcuts, every unchecked switch is disabled,
        /// while checked ones stay enabled so they can still be turned off. Below four, all seven
        /// switches are enabled again.
        /// </summary>
        private void DoCheckboxEnableChecks() {
            if (valve.ValveShortcuts.Count >= 4) {
                if (!presetAShortcutCheck.Checked) {
                    presetAShortcutCheck.Enabled = false;
                }
                if (!presetStopShortcutCheck.Checked) {
                    presetStopShortcutCheck.Enabled = false;
                }
                if (!presetBShortcutCheck.Checked) {
                    presetBShortcutCheck.Enabled = false;
                }
                if (!presetFav1ShortcutCheck.Checked) {
                    presetFav1ShortcutCheck.Enabled = false;
                }
                if (!presetFav2ShortcutCheck.Checked) {
                    presetFav2ShortcutCheck.Enabled = false;
                }
                if (!presetFav3ShortcutCheck.Checked) {
                    presetFav3ShortcutCheck.Enabled = false;
                }
                if (!presetFav4ShortcutCheck.Checked) {
                    presetFav4ShortcutCheck.Enabled = false;
                }
            } else { 
                presetAShortcutCheck.Enabled = true;
                presetStopShortcutCheck.Enabled = true;
                presetBShortcutCheck.Enabled = true;
                presetFav1ShortcutCheck.Enabled = true;
                presetFav2ShortcutCheck.Enabled = true;
                presetFav3ShortcutCheck.Enabled = true;
                presetFav4ShortcutCheck.Enabled = true;
            }
        }

        /// <summary>
        /// Applies the shortcut limit once when the dialog first appears, before any Shortcut
        /// change has raised an event.
        /// </summary>
        private void SetExtendedOutputDialog_Shown(object sender, EventArgs e) {
            DoCheckboxEnableChecks();
        }

        #region THEMING /////////////////////////////////////////////////////// 

        /// <summary>
        /// These four helpers index the theme's colour tables with the valve's configured open or
        /// close colour state.
        /// </summary>
        private Color OpenForeColor(Theme theme) {
            return theme.OpenValveForeColors[valve.OpenStateColor.State];
        }

        private Color OpenBackColor(Theme theme) {
            return theme.OpenValveBackColors[valve.OpenStateColor.State];
        }

        private Color ClosedForeColor(Theme theme) {
            return theme.ClosedValveForeColors[valve.CloseStateColor.State];
        }

        private Color ClosedBackColor(Theme theme) {
            return theme.ClosedValveBackColors[valve.CloseStateColor.State];
        }

        /// <summary>
        /// The tab pages always take the form's colours. Only the checked radio button gets its
        /// state colours, Open, Closed or Stopped, and the others revert to the form's colours. The
        /// arrows always use the open and closed fore colours.
        /// </summary>
        public void ApplyTheme(Theme theme) {

            ATabPage.ForeColor = ForeColor;
            ATabPage.BackColor = BackColor;

            BTabPage.ForeColor = ForeColor;
            BTabPage.BackColor = BackColor;

            StopTabPage.ForeColor = ForeColor;
            StopTabPage.BackColor = BackColor;

            if (aRadioButton.Checked) {
                stopRadioButton.BackColor = BackColor;
                stopRadioButton.ForeColor = ForeColor;
                aRadioButton.BackColor = OpenBackColor(theme);
                aRadioButton.ForeColor = OpenForeColor(theme);
                bRadioButton.BackColor = BackColor;
                bRadioButton.ForeColor = ForeColor;
            } else if (bRadioButton.Checked) {
                stopRadioButton.BackColor = BackColor;
                stopRadioButton.ForeColor = ForeColor;
                aRadioButton.BackColor = BackColor;
                aRadioButton.ForeColor = ForeColor;
                bRadioButton.BackColor = ClosedBackColor(theme);
                bRadioButton.ForeColor = ClosedForeColor(theme);
            } else if (stopRadioButton.Checked) {
                stopRadioButton.BackColor = theme.StoppedBackColor;
                stopRadioButton.ForeColor = theme.StoppedForeColor;
                aRadioButton.BackColor = BackColor;
                aRadioButton.ForeColor = ForeColor;
                bRadioButton.BackColor = BackColor;
                bRadioButton.ForeColor = ForeColor;
            }

            aArrow.ForeColor = OpenForeColor(theme);
            bArrow.ForeColor = ClosedForeColor(theme);

        }
        #endregion

        private void presetBShortcutLabel_Click(object sender, EventArgs e)
        {

        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Owns blinkTimer and imageList1, so disposing it also stops the timer.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// The valve's events keep references to this dialog's handlers until they are removed
        /// here. The check on valve skips this block for the parameterless constructor.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            if (disposing && valve != null) {
                valve.ValveConfirmation -= Valve_ValveConfirmation;
                valve.ExtendedOutputPresetA.PropertyChanged -= OutputPreset_PropertyChanged;
                valve.ExtendedOutputPresetB.PropertyChanged -= OutputPreset_PropertyChanged;
                valve.ExtendedOutputPresetStop.PropertyChanged -= OutputPreset_PropertyChanged;
                valve.ExtendedOutputPreset1.PropertyChanged -= OutputPreset_PropertyChanged;
                valve.ExtendedOutputPreset2.PropertyChanged -= OutputPreset_PropertyChanged;
                valve.ExtendedOutputPreset3.PropertyChanged -= OutputPreset_PropertyChanged;
                valve.ExtendedOutputPreset4.PropertyChanged -= OutputPreset_PropertyChanged;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. The tab control uses flat button tabs only 1 pixel high, so the pages
        /// change only through tabControl.SelectedTab in Populate. The three direction radio
        /// buttons share one handler, and Shown triggers the shortcut check.
        /// </summary>
        private void InitializeComponent() {
            components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SetExtendedOutputDialog));
            titleText = new Label();
            flowLayoutPanel1 = new FlowLayoutPanel();
            OKbutton = new Button();
            cancelButton = new Button();
            aRadioButton = new RadioButton();
            bRadioButton = new RadioButton();
            stopRadioButton = new RadioButton();
            aPlus1Button = new Button();
            aSpeedLabel = new Label();
            aMinus1Button = new Button();
            aPlus10Button = new Button();
            aMaxButton = new Button();
            aMinus10Button = new Button();
            aMinButton = new Button();
            aPanel = new Panel();
            bPanel = new Panel();
            bMaxButton = new Button();
            bMinButton1 = new Button();
            bPlus1Button = new Button();
            bMinus10Button = new Button();
            bMinus1Button = new Button();
            bPlus10Button = new Button();
            bSpeedLabel = new Label();
            label1 = new Label();
            label2 = new Label();
            panel1 = new Panel();
            presetAShortcutLabel = new Label();
            presetAShortcutCheck = new SliderCheckBox();
            presetAGetButton = new Button();
            presetALabel = new Label();
            panel2 = new Panel();
            presetStopShortcutLabel = new Label();
            presetStopShortcutCheck = new SliderCheckBox();
            presetStopGetButton = new Button();
            presetStopLabel = new Label();
            panel3 = new Panel();
            presetBShortcutLabel = new Label();
            presetBShortcutCheck = new SliderCheckBox();
            presetBGetButton = new Button();
            presetBLabel = new Label();
            panel4 = new Panel();
            presetFav1ShortcutLabel = new Label();
            presetFav1ShortcutCheck = new SliderCheckBox();
            presetFav1GetButton = new Button();
            presetFav1Label = new Label();
            panel5 = new Panel();
            presetFav2ShortcutLabel = new Label();
            presetFav2ShortcutCheck = new SliderCheckBox();
            presetFav2GetButton = new Button();
            presetFav2Label = new Label();
            panel6 = new Panel();
            presetFav3ShortcutLabel = new Label();
            presetFav3ShortcutCheck = new SliderCheckBox();
            presetFav3GetButton = new Button();
            presetFav3Label = new Label();
            panel7 = new Panel();
            presetFav4ShortcutLabel = new Label();
            presetFav4ShortcutCheck = new SliderCheckBox();
            presetFav4GetButton = new Button();
            presetFav4Label = new Label();
            savePreset = new Button();
            stopPictureBox = new PictureBox();
            bArrow = new Label();
            aArrow = new Label();
            label3 = new Label();
            tabControl = new BorderlessTabControl();
            ATabPage = new TabPage();
            StopTabPage = new TabPage();
            BTabPage = new TabPage();
            pictureBox1 = new PictureBox();
            AstopReverseWarningPanel = new Panel();
            AstopReverseLabel = new Label();
            imageList1 = new ImageList(components);
            BstopReverseWarningPanel = new Panel();
            label4 = new Label();
            pictureBox2 = new PictureBox();
            flowLayoutPanel1.SuspendLayout();
            aPanel.SuspendLayout();
            bPanel.SuspendLayout();
            panel1.SuspendLayout();
            panel2.SuspendLayout();
            panel3.SuspendLayout();
            panel4.SuspendLayout();
            panel5.SuspendLayout();
            panel6.SuspendLayout();
            panel7.SuspendLayout();
            ((ISupportInitialize)(stopPictureBox)).BeginInit();
            tabControl.SuspendLayout();
            ATabPage.SuspendLayout();
            StopTabPage.SuspendLayout();
            BTabPage.SuspendLayout();
            ((ISupportInitialize)(pictureBox1)).BeginInit();
            AstopReverseWarningPanel.SuspendLayout();
            BstopReverseWarningPanel.SuspendLayout();
            ((ISupportInitialize)(pictureBox2)).BeginInit();
            SuspendLayout();
            // 
            // titleText
            // 
            titleText.Font = new Font("Segoe UI", 18F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            titleText.Location = new Point(424, 41);
            titleText.Name = "titleText";
            titleText.Size = new Size(438, 46);
            titleText.TabIndex = 8;
            titleText.Text = "{0}, {1}";
            // 
            // flowLayoutPanel1
            // 
            flowLayoutPanel1.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            flowLayoutPanel1.Controls.Add(OKbutton);
            flowLayoutPanel1.Controls.Add(cancelButton);
            flowLayoutPanel1.FlowDirection = FlowDirection.RightToLeft;
            flowLayoutPanel1.Location = new Point(424, 627);
            flowLayoutPanel1.Name = "flowLayoutPanel1";
            flowLayoutPanel1.Size = new Size(441, 66);
            flowLayoutPanel1.TabIndex = 5;
            // 
            // OKbutton
            // 
            OKbutton.Font = new Font("Segoe UI", 12F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            OKbutton.ImageAlign = ContentAlignment.MiddleLeft;
            OKbutton.ImageList = imageList1;
            OKbutton.Location = new Point(284, 3);
            OKbutton.Name = "OKbutton";
            OKbutton.Padding = new Padding(10, 0, 10, 0);
            OKbutton.Size = new Size(154, 60);
            OKbutton.TabIndex = 0;
            OKbutton.Text = "OK";
            OKbutton.UseVisualStyleBackColor = true;
            OKbutton.Click += OKbutton_Click;
            // 
            // cancelButton
            // 
            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.Font = new Font("Segoe UI", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            cancelButton.Location = new Point(129, 3);
            cancelButton.Margin = new Padding(3, 3, 12, 3);
            cancelButton.Name = "cancelButton";
            cancelButton.Size = new Size(140, 60);
            cancelButton.TabIndex = 1;
            cancelButton.Text = "Close";
            cancelButton.UseVisualStyleBackColor = true;
            cancelButton.Click += cancelButton_Click;
            // 
            // aRadioButton
            // 
            aRadioButton.Appearance = Appearance.Button;
            aRadioButton.Font = new Font("Segoe UI", 12F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            aRadioButton.Location = new Point(429, 90);
            aRadioButton.Name = "aRadioButton";
            aRadioButton.Size = new Size(137, 57);
            aRadioButton.TabIndex = 9;
            aRadioButton.TabStop = true;
            aRadioButton.Text = "Direction A";
            aRadioButton.TextAlign = ContentAlignment.MiddleCenter;
            aRadioButton.UseVisualStyleBackColor = true;
            aRadioButton.CheckedChanged += directionButton_CheckedChanged;
            // 
            // bRadioButton
            // 
            bRadioButton.Appearance = Appearance.Button;
            bRadioButton.Font = new Font("Segoe UI", 12F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            bRadioButton.Location = new Point(715, 90);
            bRadioButton.Name = "bRadioButton";
            bRadioButton.Size = new Size(137, 57);
            bRadioButton.TabIndex = 10;
            bRadioButton.TabStop = true;
            bRadioButton.Text = "Direction B";
            bRadioButton.TextAlign = ContentAlignment.MiddleCenter;
            bRadioButton.UseVisualStyleBackColor = true;
            bRadioButton.CheckedChanged += directionButton_CheckedChanged;
            // 
            // stopRadioButton
            // 
            stopRadioButton.Appearance = Appearance.Button;
            stopRadioButton.Font = new Font("Segoe UI", 12F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            stopRadioButton.Location = new Point(572, 90);
            stopRadioButton.Name = "stopRadioButton";
            stopRadioButton.Size = new Size(137, 57);
            stopRadioButton.TabIndex = 11;
            stopRadioButton.TabStop = true;
            stopRadioButton.Text = "STOP";
            stopRadioButton.TextAlign = ContentAlignment.MiddleCenter;
            stopRadioButton.UseVisualStyleBackColor = true;
            stopRadioButton.CheckedChanged += directionButton_CheckedChanged;
            // 
            // aPlus1Button
            // 
            aPlus1Button.Font = new Font("Segoe UI", 14.25F);
            aPlus1Button.Location = new Point(0, 126);
            aPlus1Button.Margin = new Padding(3, 3, 12, 3);
            aPlus1Button.Name = "aPlus1Button";
            aPlus1Button.Size = new Size(137, 57);
            aPlus1Button.TabIndex = 2;
            aPlus1Button.Text = "+1";
            aPlus1Button.UseVisualStyleBackColor = true;
            aPlus1Button.Click += aPlus1Button_Click;
            // 
            // aSpeedLabel
            // 
            aSpeedLabel.Font = new Font("Segoe UI", 24F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            aSpeedLabel.Location = new Point(138, 0);
            aSpeedLabel.Name = "aSpeedLabel";
            aSpeedLabel.Size = new Size(277, 127);
            aSpeedLabel.TabIndex = 12;
            aSpeedLabel.Text = "100 %";
            aSpeedLabel.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // aMinus1Button
            // 
            aMinus1Button.Font = new Font("Segoe UI", 14.25F);
            aMinus1Button.Location = new Point(0, 220);
            aMinus1Button.Margin = new Padding(3, 3, 12, 3);
            aMinus1Button.Name = "aMinus1Button";
            aMinus1Button.Size = new Size(137, 57);
            aMinus1Button.TabIndex = 13;
            aMinus1Button.Text = "-1";
            aMinus1Button.UseVisualStyleBackColor = true;
            aMinus1Button.Click += aMinus1Button_Click;
            // 
            // aPlus10Button
            // 
            aPlus10Button.Font = new Font("Segoe UI", 14.25F);
            aPlus10Button.Location = new Point(0, 63);
            aPlus10Button.Margin = new Padding(3, 3, 12, 3);
            aPlus10Button.Name = "aPlus10Button";
            aPlus10Button.Size = new Size(137, 57);
            aPlus10Button.TabIndex = 17;
            aPlus10Button.Text = "+10";
            aPlus10Button.UseVisualStyleBackColor = true;
            aPlus10Button.Click += aPlus10Button_Click;
            // 
            // aMaxButton
            // 
            aMaxButton.Font = new Font("Segoe UI", 14.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            aMaxButton.Location = new Point(0, 0);
            aMaxButton.Margin = new Padding(3, 3, 12, 3);
            aMaxButton.Name = "aMaxButton";
            aMaxButton.Size = new Size(137, 57);
            aMaxButton.TabIndex = 18;
            aMaxButton.Text = "MAX";
            aMaxButton.UseVisualStyleBackColor = true;
            aMaxButton.Click += aMaxButton_Click;
            // 
            // aMinus10Button
            // 
            aMinus10Button.Font = new Font("Segoe UI", 14.25F);
            aMinus10Button.Location = new Point(0, 283);
            aMinus10Button.Margin = new Padding(3, 3, 12, 3);
            aMinus10Button.Name = "aMinus10Button";
            aMinus10Button.Size = new Size(137, 57);
            aMinus10Button.TabIndex = 19;
            aMinus10Button.Text = "-10";
            aMinus10Button.UseVisualStyleBackColor = true;
            aMinus10Button.Click += aMinus10Button_Click;
            // 
            // aMinButton
            // 
            aMinButton.Font = new Font("Segoe UI", 14.25F);
            aMinButton.Location = new Point(0, 346);
            aMinButton.Margin = new Padding(3, 3, 12, 3);
            aMinButton.Name = "aMinButton";
            aMinButton.Size = new Size(137, 57);
            aMinButton.TabIndex = 20;
            aMinButton.Text = "MIN";
            aMinButton.UseVisualStyleBackColor = true;
            aMinButton.Click += aMinButton_Click;
            // 
            // aPanel
            // 
            aPanel.Controls.Add(aMaxButton);
            aPanel.Controls.Add(aMinButton);
            aPanel.Controls.Add(aPlus1Button);
            aPanel.Controls.Add(aMinus10Button);
            aPanel.Controls.Add(aMinus1Button);
            aPanel.Controls.Add(aPlus10Button);
            aPanel.Location = new Point(3, 3);
            aPanel.Margin = new Padding(0);
            aPanel.Name = "aPanel";
            aPanel.Size = new Size(137, 408);
            aPanel.TabIndex = 21;
            // 
            // bPanel
            // 
            bPanel.Controls.Add(bMaxButton);
            bPanel.Controls.Add(bMinButton1);
            bPanel.Controls.Add(bPlus1Button);
            bPanel.Controls.Add(bMinus10Button);
            bPanel.Controls.Add(bMinus1Button);
            bPanel.Controls.Add(bPlus10Button);
            bPanel.Location = new Point(288, 3);
            bPanel.Margin = new Padding(0);
            bPanel.Name = "bPanel";
            bPanel.Size = new Size(137, 408);
            bPanel.TabIndex = 22;
            // 
            // bMaxButton
            // 
            bMaxButton.Font = new Font("Segoe UI", 14.25F);
            bMaxButton.Location = new Point(0, 0);
            bMaxButton.Margin = new Padding(3, 3, 12, 3);
            bMaxButton.Name = "bMaxButton";
            bMaxButton.Size = new Size(137, 57);
            bMaxButton.TabIndex = 18;
            bMaxButton.Text = "MAX";
            bMaxButton.UseVisualStyleBackColor = true;
            bMaxButton.Click += bMaxButton_Click;
            // 
            // bMinButton1
            // 
            bMinButton1.Font = new Font("Segoe UI", 14.25F);
            bMinButton1.Location = new Point(0, 346);
            bMinButton1.Margin = new Padding(3, 3, 12, 3);
            bMinButton1.Name = "bMinButton1";
            bMinButton1.Size = new Size(137, 57);
            bMinButton1.TabIndex = 20;
            bMinButton1.Text = "MIN";
            bMinButton1.UseVisualStyleBackColor = true;
            bMinButton1.Click += bMinButton1_Click;
            // 
            // bPlus1Button
            // 
            bPlus1Button.Font = new Font("Segoe UI", 14.25F);
            bPlus1Button.Location = new Point(0, 126);
            bPlus1Button.Margin = new Padding(3, 3, 12, 3);
            bPlus1Button.Name = "bPlus1Button";
            bPlus1Button.Size = new Size(137, 57);
            bPlus1Button.TabIndex = 2;
            bPlus1Button.Text = "+1";
            bPlus1Button.UseVisualStyleBackColor = true;
            bPlus1Button.Click += bPlus1Button_Click;
            // 
            // bMinus10Button
            // 
            bMinus10Button.Font = new Font("Segoe UI", 14.25F);
            bMinus10Button.Location = new Point(0, 283);
            bMinus10Button.Margin = new Padding(3, 3, 12, 3);
            bMinus10Button.Name = "bMinus10Button";
            bMinus10Button.Size = new Size(137, 57);
            bMinus10Button.TabIndex = 19;
            bMinus10Button.Text = "-10";
            bMinus10Button.UseVisualStyleBackColor = true;
            bMinus10Button.Click += bMinus10Button_Click;
            // 
            // bMinus1Button
            // 
            bMinus1Button.Font = new Font("Segoe UI", 14.25F);
            bMinus1Button.Location = new Point(0, 220);
            bMinus1Button.Margin = new Padding(3, 3, 12, 3);
            bMinus1Button.Name = "bMinus1Button";
            bMinus1Button.Size = new Size(137, 57);
            bMinus1Button.TabIndex = 13;
            bMinus1Button.Text = "-1";
            bMinus1Button.UseVisualStyleBackColor = true;
            bMinus1Button.Click += bMinus1Button_Click;
            // 
            // bPlus10Button
            // 
            bPlus10Button.Font = new Font("Segoe UI", 14.25F);
            bPlus10Button.Location = new Point(0, 63);
            bPlus10Button.Margin = new Padding(3, 3, 12, 3);
            bPlus10Button.Name = "bPlus10Button";
            bPlus10Button.Size = new Size(137, 57);
            bPlus10Button.TabIndex = 17;
            bPlus10Button.Text = "+10";
            bPlus10Button.UseVisualStyleBackColor = true;
            bPlus10Button.Click += bPlus10Button_Click;
            // 
            // bSpeedLabel
            // 
            bSpeedLabel.Font = new Font("Segoe UI", 24F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            bSpeedLabel.Location = new Point(-7, 0);
            bSpeedLabel.Name = "bSpeedLabel";
            bSpeedLabel.Size = new Size(283, 120);
            bSpeedLabel.TabIndex = 12;
            bSpeedLabel.Text = "100 %";
            bSpeedLabel.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Font = new Font("Segoe UI", 14.25F, FontStyle.Bold);
            label1.Location = new Point(17, 8);
            label1.Name = "label1";
            label1.Size = new Size(75, 25);
            label1.TabIndex = 23;
            label1.Text = "Presets";
            // 
            // label2
            // 
            label2.BorderStyle = BorderStyle.FixedSingle;
            label2.Font = new Font("Segoe UI", 14.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            label2.Location = new Point(402, 7);
            label2.Name = "label2";
            label2.Size = new Size(3, 603);
            label2.TabIndex = 24;
            // 
            // panel1
            // 
            panel1.Controls.Add(presetAShortcutLabel);
            panel1.Controls.Add(presetAShortcutCheck);
            panel1.Controls.Add(presetAGetButton);
            panel1.Controls.Add(presetALabel);
            panel1.Location = new Point(17, 37);
            panel1.Name = "panel1";
            panel1.Size = new Size(379, 76);
            panel1.TabIndex = 25;
            // 
            // presetAShortcutLabel
            // 
            presetAShortcutLabel.AutoSize = true;
            presetAShortcutLabel.Font = new Font("Segoe UI", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            presetAShortcutLabel.Location = new Point(213, 4);
            presetAShortcutLabel.Margin = new Padding(0);
            presetAShortcutLabel.Name = "presetAShortcutLabel";
            presetAShortcutLabel.Size = new Size(69, 21);
            presetAShortcutLabel.TabIndex = 23;
            presetAShortcutLabel.Text = "Shortcut";
            // 
            // presetAShortcutCheck
            // 
            presetAShortcutCheck.FalseString = "Off";
            presetAShortcutCheck.Font = new Font("Segoe UI", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            presetAShortcutCheck.Location = new Point(217, 28);
            presetAShortcutCheck.Name = "presetAShortcutCheck";
            presetAShortcutCheck.Size = new Size(139, 41);
            presetAShortcutCheck.TabIndex = 22;
            presetAShortcutCheck.TrueString = "On";
            presetAShortcutCheck.UseVisualStyleBackColor = true;
            // 
            // presetAGetButton
            // 
            presetAGetButton.AutoEllipsis = true;
            presetAGetButton.Font = new Font("Segoe UI", 14.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            presetAGetButton.Location = new Point(8, 28);
            presetAGetButton.Margin = new Padding(3, 3, 12, 3);
            presetAGetButton.Name = "presetAGetButton";
            presetAGetButton.Size = new Size(181, 41);
            presetAGetButton.TabIndex = 21;
            presetAGetButton.Text = "Load";
            presetAGetButton.UseVisualStyleBackColor = true;
            presetAGetButton.Click += presetAGetButton_Click;
            // 
            // presetALabel
            // 
            presetALabel.AutoSize = true;
            presetALabel.Font = new Font("Segoe UI Semibold", 12F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            presetALabel.Location = new Point(4, 4);
            presetALabel.Margin = new Padding(0);
            presetALabel.Name = "presetALabel";
            presetALabel.Size = new Size(92, 21);
            presetALabel.TabIndex = 0;
            presetALabel.Text = "Direction A";
            // 
            // panel2
            // 
            panel2.Controls.Add(presetStopShortcutLabel);
            panel2.Controls.Add(presetStopShortcutCheck);
            panel2.Controls.Add(presetStopGetButton);
            panel2.Controls.Add(presetStopLabel);
            panel2.Location = new Point(17, 119);
            panel2.Name = "panel2";
            panel2.Size = new Size(379, 76);
            panel2.TabIndex = 26;
            // 
            // presetStopShortcutLabel
            // 
            presetStopShortcutLabel.AutoSize = true;
            presetStopShortcutLabel.Font = new Font("Segoe UI", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            presetStopShortcutLabel.Location = new Point(213, 4);
            presetStopShortcutLabel.Margin = new Padding(0);
            presetStopShortcutLabel.Name = "presetStopShortcutLabel";
            presetStopShortcutLabel.Size = new Size(69, 21);
            presetStopShortcutLabel.TabIndex = 23;
            presetStopShortcutLabel.Text = "Shortcut";
            // 
            // presetStopShortcutCheck
            // 
            presetStopShortcutCheck.FalseString = "Off";
            presetStopShortcutCheck.Font = new Font("Segoe UI", 12F);
            presetStopShortcutCheck.Location = new Point(218, 28);
            presetStopShortcutCheck.Name = "presetStopShortcutCheck";
            presetStopShortcutCheck.Size = new Size(139, 41);
            presetStopShortcutCheck.TabIndex = 22;
            presetStopShortcutCheck.TrueString = "On";
            presetStopShortcutCheck.UseVisualStyleBackColor = true;
            // 
            // presetStopGetButton
            // 
            presetStopGetButton.AutoEllipsis = true;
            presetStopGetButton.Font = new Font("Segoe UI", 14.25F);
            presetStopGetButton.Location = new Point(8, 28);
            presetStopGetButton.Margin = new Padding(3, 3, 12, 3);
            presetStopGetButton.Name = "presetStopGetButton";
            presetStopGetButton.Size = new Size(181, 41);
            presetStopGetButton.TabIndex = 21;
            presetStopGetButton.Text = "Load";
            presetStopGetButton.UseVisualStyleBackColor = true;
            presetStopGetButton.Click += presetStopGetButton_Click;
            // 
            // presetStopLabel
            // 
            presetStopLabel.AutoSize = true;
            presetStopLabel.Font = new Font("Segoe UI Semibold", 12F, FontStyle.Bold);
            presetStopLabel.Location = new Point(5, 4);
            presetStopLabel.Margin = new Padding(0);
            presetStopLabel.Name = "presetStopLabel";
            presetStopLabel.Size = new Size(45, 21);
            presetStopLabel.TabIndex = 0;
            presetStopLabel.Text = "Stop";
            // 
            // panel3
            // 
            panel3.Controls.Add(presetBShortcutLabel);
            panel3.Controls.Add(presetBShortcutCheck);
            panel3.Controls.Add(presetBGetButton);
            panel3.Controls.Add(presetBLabel);
            panel3.Location = new Point(17, 201);
            panel3.Name = "panel3";
            panel3.Size = new Size(379, 76);
            panel3.TabIndex = 26;
            // 
            // presetBShortcutLabel
            // 
            presetBShortcutLabel.AutoSize = true;
            presetBShortcutLabel.Font = new Font("Segoe UI", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            presetBShortcutLabel.Location = new Point(214, 4);
            presetBShortcutLabel.Margin = new Padding(0);
            presetBShortcutLabel.Name = "presetBShortcutLabel";
            presetBShortcutLabel.Size = new Size(69, 21);
            presetBShortcutLabel.TabIndex = 23;
            presetBShortcutLabel.Text = "Shortcut";
            presetBShortcutLabel.Click += presetBShortcutLabel_Click;
            // 
            // presetBShortcutCheck
            // 
            presetBShortcutCheck.FalseString = "Off";
            presetBShortcutCheck.Font = new Font("Segoe UI", 12F);
            presetBShortcutCheck.Location = new Point(218, 29);
            presetBShortcutCheck.Name = "presetBShortcutCheck";
            presetBShortcutCheck.Size = new Size(139, 40);
            presetBShortcutCheck.TabIndex = 22;
            presetBShortcutCheck.TrueString = "On";
            presetBShortcutCheck.UseVisualStyleBackColor = true;
            // 
            // presetBGetButton
            // 
            presetBGetButton.AutoEllipsis = true;
            presetBGetButton.Font = new Font("Segoe UI", 14.25F);
            presetBGetButton.Location = new Point(9, 28);
            presetBGetButton.Margin = new Padding(3, 3, 12, 3);
            presetBGetButton.Name = "presetBGetButton";
            presetBGetButton.Size = new Size(180, 41);
            presetBGetButton.TabIndex = 21;
            presetBGetButton.Text = "Load";
            presetBGetButton.UseVisualStyleBackColor = true;
            presetBGetButton.Click += presetBGetButton_Click;
            // 
            // presetBLabel
            // 
            presetBLabel.AutoSize = true;
            presetBLabel.Font = new Font("Segoe UI Semibold", 12F, FontStyle.Bold);
            presetBLabel.Location = new Point(0, 4);
            presetBLabel.Margin = new Padding(0);
            presetBLabel.Name = "presetBLabel";
            presetBLabel.Size = new Size(91, 21);
            presetBLabel.TabIndex = 0;
            presetBLabel.Text = "Direction B";
            // 
            // panel4
            // 
            panel4.Controls.Add(presetFav1ShortcutLabel);
            panel4.Controls.Add(presetFav1ShortcutCheck);
            panel4.Controls.Add(presetFav1GetButton);
            panel4.Controls.Add(presetFav1Label);
            panel4.Location = new Point(17, 283);
            panel4.Name = "panel4";
            panel4.Size = new Size(379, 76);
            panel4.TabIndex = 26;
            // 
            // presetFav1ShortcutLabel
            // 
            presetFav1ShortcutLabel.AutoSize = true;
            presetFav1ShortcutLabel.Font = new Font("Segoe UI", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            presetFav1ShortcutLabel.Location = new Point(213, 4);
            presetFav1ShortcutLabel.Margin = new Padding(0);
            presetFav1ShortcutLabel.Name = "presetFav1ShortcutLabel";
            presetFav1ShortcutLabel.Size = new Size(69, 21);
            presetFav1ShortcutLabel.TabIndex = 23;
            presetFav1ShortcutLabel.Text = "Shortcut";
            // 
            // presetFav1ShortcutCheck
            // 
            presetFav1ShortcutCheck.FalseString = "Off";
            presetFav1ShortcutCheck.Font = new Font("Segoe UI", 12F);
            presetFav1ShortcutCheck.Location = new Point(218, 28);
            presetFav1ShortcutCheck.Name = "presetFav1ShortcutCheck";
            presetFav1ShortcutCheck.Size = new Size(139, 41);
            presetFav1ShortcutCheck.TabIndex = 22;
            presetFav1ShortcutCheck.TrueString = "On";
            presetFav1ShortcutCheck.UseVisualStyleBackColor = true;
            // 
            // presetFav1GetButton
            // 
            presetFav1GetButton.AutoEllipsis = true;
            presetFav1GetButton.Font = new Font("Segoe UI", 14.25F);
            presetFav1GetButton.Location = new Point(9, 28);
            presetFav1GetButton.Margin = new Padding(3, 3, 12, 3);
            presetFav1GetButton.Name = "presetFav1GetButton";
            presetFav1GetButton.Size = new Size(180, 41);
            presetFav1GetButton.TabIndex = 21;
            presetFav1GetButton.Text = "Load";
            presetFav1GetButton.UseVisualStyleBackColor = true;
            presetFav1GetButton.Click += presetFav1GetButton_Click;
            // 
            // presetFav1Label
            // 
            presetFav1Label.AutoSize = true;
            presetFav1Label.Font = new Font("Segoe UI Semibold", 12F, FontStyle.Bold);
            presetFav1Label.Location = new Point(5, 4);
            presetFav1Label.Margin = new Padding(0);
            presetFav1Label.Name = "presetFav1Label";
            presetFav1Label.Size = new Size(43, 21);
            presetFav1Label.TabIndex = 0;
            presetFav1Label.Text = "Fav 1";
            // 
            // panel5
            // 
            panel5.Controls.Add(presetFav2ShortcutLabel);
            panel5.Controls.Add(presetFav2ShortcutCheck);
            panel5.Controls.Add(presetFav2GetButton);
            panel5.Controls.Add(presetFav2Label);
            panel5.Location = new Point(17, 365);
            panel5.Name = "panel5";
            panel5.Size = new Size(379, 76);
            panel5.TabIndex = 26;
            // 
            // presetFav2ShortcutLabel
            // 
            presetFav2ShortcutLabel.AutoSize = true;
            presetFav2ShortcutLabel.Font = new Font("Segoe UI", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            presetFav2ShortcutLabel.Location = new Point(213, 4);
            presetFav2ShortcutLabel.Margin = new Padding(0);
            presetFav2ShortcutLabel.Name = "presetFav2ShortcutLabel";
            presetFav2ShortcutLabel.Size = new Size(69, 21);
            presetFav2ShortcutLabel.TabIndex = 23;
            presetFav2ShortcutLabel.Text = "Shortcut";
            // 
            // presetFav2ShortcutCheck
            // 
            presetFav2ShortcutCheck.FalseString = "Off";
            presetFav2ShortcutCheck.Font = new Font("Segoe UI", 12F);
            presetFav2ShortcutCheck.Location = new Point(218, 28);
            presetFav2ShortcutCheck.Name = "presetFav2ShortcutCheck";
            presetFav2ShortcutCheck.Size = new Size(140, 41);
            presetFav2ShortcutCheck.TabIndex = 22;
            presetFav2ShortcutCheck.TrueString = "On";
            presetFav2ShortcutCheck.UseVisualStyleBackColor = true;
            // 
            // presetFav2GetButton
            // 
            presetFav2GetButton.AutoEllipsis = true;
            presetFav2GetButton.Font = new Font("Segoe UI", 14.25F);
            presetFav2GetButton.Location = new Point(9, 28);
            presetFav2GetButton.Margin = new Padding(3, 3, 12, 3);
            presetFav2GetButton.Name = "presetFav2GetButton";
            presetFav2GetButton.Size = new Size(180, 41);
            presetFav2GetButton.TabIndex = 21;
            presetFav2GetButton.Text = "Load";
            presetFav2GetButton.UseVisualStyleBackColor = true;
            presetFav2GetButton.Click += presetFav2GetButton_Click;
            // 
            // presetFav2Label
            // 
            presetFav2Label.AutoSize = true;
            presetFav2Label.Font = new Font("Segoe UI Semibold", 12F, FontStyle.Bold);
            presetFav2Label.Location = new Point(5, 4);
            presetFav2Label.Margin = new Padding(0);
            presetFav2Label.Name = "presetFav2Label";
            presetFav2Label.Size = new Size(46, 21);
            presetFav2Label.TabIndex = 0;
            presetFav2Label.Text = "Fav 2";
            // 
            // panel6
            // 
            panel6.Controls.Add(presetFav3ShortcutLabel);
            panel6.Controls.Add(presetFav3ShortcutCheck);
            panel6.Controls.Add(presetFav3GetButton);
            panel6.Controls.Add(presetFav3Label);
            panel6.Location = new Point(17, 447);
            panel6.Name = "panel6";
            panel6.Size = new Size(379, 76);
            panel6.TabIndex = 26;
            // 
            // presetFav3ShortcutLabel
            // 
            presetFav3ShortcutLabel.AutoSize = true;
            presetFav3ShortcutLabel.Font = new Font("Segoe UI", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            presetFav3ShortcutLabel.Location = new Point(213, 4);
            presetFav3ShortcutLabel.Margin = new Padding(0);
            presetFav3ShortcutLabel.Name = "presetFav3ShortcutLabel";
            presetFav3ShortcutLabel.Size = new Size(69, 21);
            presetFav3ShortcutLabel.TabIndex = 23;
            presetFav3ShortcutLabel.Text = "Shortcut";
            // 
            // presetFav3ShortcutCheck
            // 
            presetFav3ShortcutCheck.FalseString = "Off";
            presetFav3ShortcutCheck.Font = new Font("Segoe UI", 12F);
            presetFav3ShortcutCheck.Location = new Point(218, 28);
            presetFav3ShortcutCheck.Name = "presetFav3ShortcutCheck";
            presetFav3ShortcutCheck.Size = new Size(139, 41);
            presetFav3ShortcutCheck.TabIndex = 22;
            presetFav3ShortcutCheck.TrueString = "On";
            presetFav3ShortcutCheck.UseVisualStyleBackColor = true;
            // 
            // presetFav3GetButton
            // 
            presetFav3GetButton.AutoEllipsis = true;
            presetFav3GetButton.Font = new Font("Segoe UI", 14.25F);
            presetFav3GetButton.Location = new Point(9, 28);
            presetFav3GetButton.Margin = new Padding(3, 3, 12, 3);
            presetFav3GetButton.Name = "presetFav3GetButton";
            presetFav3GetButton.Size = new Size(180, 41);
            presetFav3GetButton.TabIndex = 21;
            presetFav3GetButton.Text = "Load";
            presetFav3GetButton.UseVisualStyleBackColor = true;
            presetFav3GetButton.Click += presetFav3GetButton_Click;
            // 
            // presetFav3Label
            // 
            presetFav3Label.AutoSize = true;
            presetFav3Label.Font = new Font("Segoe UI Semibold", 12F, FontStyle.Bold);
            presetFav3Label.Location = new Point(5, 4);
            presetFav3Label.Margin = new Padding(0);
            presetFav3Label.Name = "presetFav3Label";
            presetFav3Label.Size = new Size(46, 21);
            presetFav3Label.TabIndex = 0;
            presetFav3Label.Text = "Fav 3";
            // 
            // panel7
            // 
            panel7.Controls.Add(presetFav4ShortcutLabel);
            panel7.Controls.Add(presetFav4ShortcutCheck);
            panel7.Controls.Add(presetFav4GetButton);
            panel7.Controls.Add(presetFav4Label);
            panel7.Location = new Point(17, 529);
            panel7.Name = "panel7";
            panel7.Size = new Size(379, 76);
            panel7.TabIndex = 27;
            // 
            // presetFav4ShortcutLabel
            // 
            presetFav4ShortcutLabel.AutoSize = true;
            presetFav4ShortcutLabel.Font = new Font("Segoe UI", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            presetFav4ShortcutLabel.Location = new Point(214, 4);
            presetFav4ShortcutLabel.Margin = new Padding(0);
            presetFav4ShortcutLabel.Name = "presetFav4ShortcutLabel";
            presetFav4ShortcutLabel.Size = new Size(69, 21);
            presetFav4ShortcutLabel.TabIndex = 23;
            presetFav4ShortcutLabel.Text = "Shortcut";
            // 
            // presetFav4ShortcutCheck
            // 
            presetFav4ShortcutCheck.FalseString = "Off";
            presetFav4ShortcutCheck.Font = new Font("Segoe UI", 12F);
            presetFav4ShortcutCheck.Location = new Point(218, 28);
            presetFav4ShortcutCheck.Name = "presetFav4ShortcutCheck";
            presetFav4ShortcutCheck.Size = new Size(139, 41);
            presetFav4ShortcutCheck.TabIndex = 22;
            presetFav4ShortcutCheck.TrueString = "On";
            presetFav4ShortcutCheck.UseVisualStyleBackColor = true;
            // 
            // presetFav4GetButton
            // 
            presetFav4GetButton.AutoEllipsis = true;
            presetFav4GetButton.Font = new Font("Segoe UI", 14.25F);
            presetFav4GetButton.Location = new Point(9, 28);
            presetFav4GetButton.Margin = new Padding(3, 3, 12, 3);
            presetFav4GetButton.Name = "presetFav4GetButton";
            presetFav4GetButton.Size = new Size(180, 41);
            presetFav4GetButton.TabIndex = 21;
            presetFav4GetButton.Text = "Load";
            presetFav4GetButton.UseVisualStyleBackColor = true;
            presetFav4GetButton.Click += presetFav4GetButton_Click;
            // 
            // presetFav4Label
            // 
            presetFav4Label.AutoSize = true;
            presetFav4Label.Font = new Font("Segoe UI Semibold", 12F, FontStyle.Bold);
            presetFav4Label.Location = new Point(5, 4);
            presetFav4Label.Margin = new Padding(0);
            presetFav4Label.Name = "presetFav4Label";
            presetFav4Label.Size = new Size(46, 21);
            presetFav4Label.TabIndex = 0;
            presetFav4Label.Text = "Fav 4";
            // 
            // savePreset
            // 
            savePreset.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            savePreset.Font = new Font("Segoe UI", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            savePreset.Location = new Point(17, 630);
            savePreset.Margin = new Padding(3, 3, 12, 3);
            savePreset.Name = "savePreset";
            savePreset.Size = new Size(140, 60);
            savePreset.TabIndex = 2;
            savePreset.Text = "Save Preset...";
            savePreset.UseVisualStyleBackColor = true;
            savePreset.Click += savePreset_Click;
            // 
            // stopPictureBox
            // 
            stopPictureBox.Anchor = AnchorStyles.None;
            stopPictureBox.Image = ((Image)(resources.GetObject("stopPictureBox.Image")));
            stopPictureBox.Location = new Point(125, 111);
            stopPictureBox.Name = "stopPictureBox";
            stopPictureBox.Size = new Size(175, 184);
            stopPictureBox.SizeMode = PictureBoxSizeMode.Zoom;
            stopPictureBox.TabIndex = 28;
            stopPictureBox.TabStop = false;
            // 
            // bArrow
            // 
            bArrow.Font = new Font("Segoe UI Symbol", 200F, FontStyle.Bold);
            bArrow.Location = new Point(9, 3);
            bArrow.Name = "bArrow";
            bArrow.Size = new Size(276, 251);
            bArrow.TabIndex = 29;
            bArrow.Text = "⮕";
            bArrow.TextAlign = ContentAlignment.TopCenter;
            // 
            // aArrow
            // 
            aArrow.Font = new Font("Segoe UI Symbol", 200F, FontStyle.Bold);
            aArrow.Location = new Point(139, 3);
            aArrow.Name = "aArrow";
            aArrow.Size = new Size(276, 251);
            aArrow.TabIndex = 30;
            aArrow.Text = "⬅";
            aArrow.TextAlign = ContentAlignment.TopCenter;
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Font = new Font("Segoe UI", 14.25F, FontStyle.Bold);
            label3.Location = new Point(424, 9);
            label3.Name = "label3";
            label3.Size = new Size(109, 25);
            label3.TabIndex = 31;
            label3.Text = "Set Output";
            // 
            // tabControl
            // 
            tabControl.Appearance = TabAppearance.FlatButtons;
            tabControl.Controls.Add(ATabPage);
            tabControl.Controls.Add(StopTabPage);
            tabControl.Controls.Add(BTabPage);
            tabControl.ItemSize = new Size(0, 1);
            tabControl.Location = new Point(423, 153);
            tabControl.Margin = new Padding(0);
            tabControl.Multiline = true;
            tabControl.Name = "tabControl";
            tabControl.SelectedIndex = 0;
            tabControl.Size = new Size(439, 452);
            tabControl.SizeMode = TabSizeMode.Fixed;
            tabControl.TabIndex = 32;
            // 
            // ATabPage
            // 
            ATabPage.Controls.Add(AstopReverseWarningPanel);
            ATabPage.Controls.Add(aPanel);
            ATabPage.Controls.Add(aSpeedLabel);
            ATabPage.Controls.Add(aArrow);
            ATabPage.Location = new Point(4, 5);
            ATabPage.Margin = new Padding(0);
            ATabPage.Name = "ATabPage";
            ATabPage.Size = new Size(431, 443);
            ATabPage.TabIndex = 0;
            ATabPage.Text = "tabPage1";
            ATabPage.UseVisualStyleBackColor = true;
            // 
            // StopTabPage
            // 
            StopTabPage.Controls.Add(stopPictureBox);
            StopTabPage.Location = new Point(4, 5);
            StopTabPage.Margin = new Padding(0);
            StopTabPage.Name = "StopTabPage";
            StopTabPage.Size = new Size(431, 443);
            StopTabPage.TabIndex = 1;
            StopTabPage.Text = "tabPage2";
            StopTabPage.UseVisualStyleBackColor = true;
            // 
            // BTabPage
            // 
            BTabPage.Controls.Add(BstopReverseWarningPanel);
            BTabPage.Controls.Add(bPanel);
            BTabPage.Controls.Add(bSpeedLabel);
            BTabPage.Controls.Add(bArrow);
            BTabPage.Location = new Point(4, 5);
            BTabPage.Margin = new Padding(0);
            BTabPage.Name = "BTabPage";
            BTabPage.Size = new Size(431, 443);
            BTabPage.TabIndex = 2;
            BTabPage.Text = "tabPage3";
            BTabPage.UseVisualStyleBackColor = true;
            // 
            // pictureBox1
            // 
            pictureBox1.Anchor = AnchorStyles.None;
            pictureBox1.Image = ((Image)(resources.GetObject("pictureBox1.Image")));
            pictureBox1.Location = new Point(13, -8);
            pictureBox1.Name = "pictureBox1";
            pictureBox1.Size = new Size(55, 100);
            pictureBox1.SizeMode = PictureBoxSizeMode.Zoom;
            pictureBox1.TabIndex = 31;
            pictureBox1.TabStop = false;
            // 
            // AstopReverseWarningPanel
            // 
            AstopReverseWarningPanel.BackColor = SystemColors.HighlightText;
            AstopReverseWarningPanel.Controls.Add(AstopReverseLabel);
            AstopReverseWarningPanel.Controls.Add(pictureBox1);
            AstopReverseWarningPanel.Location = new Point(171, 290);
            AstopReverseWarningPanel.Name = "AstopReverseWarningPanel";
            AstopReverseWarningPanel.Size = new Size(234, 85);
            AstopReverseWarningPanel.TabIndex = 32;
            AstopReverseWarningPanel.Visible = false;
            // 
            // AstopReverseLabel
            // 
            AstopReverseLabel.Font = new Font("Segoe UI Semibold", 12F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            AstopReverseLabel.Location = new Point(74, 20);
            AstopReverseLabel.Name = "AstopReverseLabel";
            AstopReverseLabel.Size = new Size(157, 53);
            AstopReverseLabel.TabIndex = 32;
            AstopReverseLabel.Text = "Must be STOPPED \r\nbefore reversing!";
            // 
            // imageList1
            // 
            imageList1.ImageStream = ((ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            imageList1.TransparentColor = Color.Transparent;
            imageList1.Images.SetKeyName(0, "alert.png");
            // 
            // BstopReverseWarningPanel
            // 
            BstopReverseWarningPanel.BackColor = SystemColors.HighlightText;
            BstopReverseWarningPanel.Controls.Add(label4);
            BstopReverseWarningPanel.Controls.Add(pictureBox2);
            BstopReverseWarningPanel.Location = new Point(25, 290);
            BstopReverseWarningPanel.Name = "BstopReverseWarningPanel";
            BstopReverseWarningPanel.Size = new Size(234, 85);
            BstopReverseWarningPanel.TabIndex = 33;
            BstopReverseWarningPanel.Visible = false;
            // 
            // label4
            // 
            label4.Font = new Font("Segoe UI Semibold", 12F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            label4.Location = new Point(74, 20);
            label4.Name = "label4";
            label4.Size = new Size(157, 53);
            label4.TabIndex = 32;
            label4.Text = "Must be STOPPED \r\nbefore reversing!";
            // 
            // pictureBox2
            // 
            pictureBox2.Anchor = AnchorStyles.None;
            pictureBox2.Image = ((Image)(resources.GetObject("pictureBox2.Image")));
            pictureBox2.Location = new Point(13, -8);
            pictureBox2.Name = "pictureBox2";
            pictureBox2.Size = new Size(55, 100);
            pictureBox2.SizeMode = PictureBoxSizeMode.Zoom;
            pictureBox2.TabIndex = 31;
            pictureBox2.TabStop = false;
            // 
            // SetExtendedOutputDialog
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(877, 705);
            Controls.Add(tabControl);
            Controls.Add(label3);
            Controls.Add(panel7);
            Controls.Add(panel6);
            Controls.Add(savePreset);
            Controls.Add(panel5);
            Controls.Add(panel4);
            Controls.Add(panel3);
            Controls.Add(panel2);
            Controls.Add(panel1);
            Controls.Add(label2);
            Controls.Add(label1);
            Controls.Add(stopRadioButton);
            Controls.Add(bRadioButton);
            Controls.Add(aRadioButton);
            Controls.Add(titleText);
            Controls.Add(flowLayoutPanel1);
            MinimumSize = new Size(635, 474);
            Name = "SetExtendedOutputDialog";
            Text = "SetExtendedOutputDialog";
            Shown += SetExtendedOutputDialog_Shown;
            flowLayoutPanel1.ResumeLayout(false);
            aPanel.ResumeLayout(false);
            bPanel.ResumeLayout(false);
            panel1.ResumeLayout(false);
            panel1.PerformLayout();
            panel2.ResumeLayout(false);
            panel2.PerformLayout();
            panel3.ResumeLayout(false);
            panel3.PerformLayout();
            panel4.ResumeLayout(false);
            panel4.PerformLayout();
            panel5.ResumeLayout(false);
            panel5.PerformLayout();
            panel6.ResumeLayout(false);
            panel6.PerformLayout();
            panel7.ResumeLayout(false);
            panel7.PerformLayout();
            ((ISupportInitialize)(stopPictureBox)).EndInit();
            tabControl.ResumeLayout(false);
            ATabPage.ResumeLayout(false);
            StopTabPage.ResumeLayout(false);
            BTabPage.ResumeLayout(false);
            ((ISupportInitialize)(pictureBox1)).EndInit();
            AstopReverseWarningPanel.ResumeLayout(false);
            BstopReverseWarningPanel.ResumeLayout(false);
            ((ISupportInitialize)(pictureBox2)).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        private FlowLayoutPanel flowLayoutPanel1;
        private Button OKbutton;
        private Button cancelButton;
        private Label titleText;
        private RadioButton aRadioButton;
        private RadioButton bRadioButton;
        private RadioButton stopRadioButton;
        private Button aPlus1Button;
        private Label aSpeedLabel;
        private Button aMinus1Button;
        private Button aPlus10Button;
        private Button aMaxButton;
        private Button aMinus10Button;
        private Button aMinButton;
        private Panel aPanel;
        private Panel bPanel;
        private Button bMaxButton;
        private Button bMinButton1;
        private Button bPlus1Button;
        private Button bMinus10Button;
        private Label bSpeedLabel;
        private Button bMinus1Button;
        private Button bPlus10Button;
        private Label label1;
        private Label label2;
        private Panel panel1;
        private Label presetAShortcutLabel;
        private SliderCheckBox presetAShortcutCheck;
        private Button presetAGetButton;
        private Label presetALabel;
        private Panel panel2;
        private Label presetStopShortcutLabel;
        private SliderCheckBox presetStopShortcutCheck;
        private Button presetStopGetButton;
        private Label presetStopLabel;
        private Panel panel3;
        private Label presetBShortcutLabel;
        private SliderCheckBox presetBShortcutCheck;
        private Button presetBGetButton;
        private Label presetBLabel;
        /// <summary>
        /// panel4 to panel7 hold favourites 1 to 4 and are the rows that BlinkTimer_Tick flashes.
        /// </summary>
        private Panel panel4;
        private Label presetFav1ShortcutLabel;
        private SliderCheckBox presetFav1ShortcutCheck;
        private Button presetFav1GetButton;
        private Label presetFav1Label;
        private Panel panel5;
        private Label presetFav2ShortcutLabel;
        private SliderCheckBox presetFav2ShortcutCheck;
        private Button presetFav2GetButton;
        private Label presetFav2Label;
        private Panel panel6;
        private Label presetFav3ShortcutLabel;
        private SliderCheckBox presetFav3ShortcutCheck;
        private Button presetFav3GetButton;
        private Label presetFav3Label;
        private Panel panel7;
        private Label presetFav4ShortcutLabel;
        private SliderCheckBox presetFav4ShortcutCheck;
        private Button presetFav4GetButton;
        private Label presetFav4Label;
        private Button savePreset;
        private PictureBox stopPictureBox;
        private Label bArrow;
        private Label aArrow;
        private Label label3;
        /// <summary>
        /// Holds the A, Stop and B pages. Populate picks among them.
        /// </summary>
        private BorderlessTabControl tabControl;
        private TabPage ATabPage;
        private TabPage StopTabPage;
        private TabPage BTabPage;
        /// <summary>
        /// These warning panels and their twin on tab B are shown and hidden together by Populate.
        /// </summary>
        private Panel AstopReverseWarningPanel;
        private Label AstopReverseLabel;
        private PictureBox pictureBox1;
        /// <summary>
        /// Image 0 is the alert picture that the disabled OK button shows.
        /// </summary>
        private ImageList imageList1;
        private Panel BstopReverseWarningPanel;
        private Label label4;
        private PictureBox pictureBox2;

        #endregion
    }
}
