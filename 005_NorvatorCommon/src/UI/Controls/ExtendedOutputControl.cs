/*
 * A WinForms user control shows one valve as a large meter button with a row of preset shortcut
 * buttons under it, and turns clicks into desired valve states and speeds. The main constructor
 * stores the pump, valve and optional data point. Data point events redraw the meter, and the
 * valve's confirmation event rebuilds the shortcuts and reapplies the theme. Preset clicks and
 * valve-button clicks both go through PrepareValveState, which writes desired state and speed onto
 * the valve and its dependents, then lets TrySync and ApplyTheme push and redraw. Handlers that
 * may run off the UI thread repost themselves with BeginInvoke before touching controls.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Norvator.Common.Data;
using Norvator.Common.UI.Themes;

namespace Norvator.Common.UI.Controls {
	public partial class ExtendedOutputControl : UserControl, IThemeable {
		/// <summary>
		/// The valve this control edits. Nearly every method reads it, so only the constructor that
		/// takes a valve leaves the control usable.
		/// </summary>
		private Valve valve;
		private Pump pump;
		/// <summary>
		/// Optional source for the meter. When it is null the button is not a meter and
		/// PopulateMeter returns at once.
		/// </summary>
		private DataPoint dataPoint;

		/// <summary>
		/// Both events start with an empty delegate, so they can be raised without a null check
		/// even when nothing has subscribed.
		/// </summary>
		public event ExtendedOutputDialogRequested DialogRequired = delegate { };
		public event OutputSync OnOutputControlSync = delegate { };

		public ExtendedOutputControl() {
			InitializeComponent();
		}
		/// <summary>
		/// InitializeComponent must run first because the lines after it touch valveButton and
		/// panel. Subscriptions are made before PopulateShortcuts and ApplyTheme draw the first
		/// state.
		/// </summary>
		public ExtendedOutputControl(Pump pump, Valve valve, DataPoint dataPoint) {
			InitializeComponent();
			this.pump = pump;
			this.valve = valve;
			this.dataPoint = dataPoint;
			valveButton.BorderW = 2;
			// PopulateShortcuts, called below, replaces this text with the name framed by any
			// confirmed speeds.
			valveButton.Text = valve.Name;

			if (this.dataPoint != null) {
				this.dataPoint.OnDataPointConditionsChanged += OnDataPointConditionsChanged;
				this.dataPoint.OnDataPointValueChanged += OnDataChanged;
				this.dataPoint.OnCompositeDataPointValueWithoutUnitsChanged += OnCompositeDataChanged;
				this.dataPoint.OnDataPointAlarmSilenced += DataPoint_OnDataPointAlarmSilenced;
			} else {
				valveButton.IsMeter = false;
			}

			this.valve.ValveConfirmation += Valve_ValveConfirmation;
			PopulateShortcuts();
			this.ApplyTheme(ThemeCollection.CurrentTheme);
		}

		/// <summary>
		/// Confirmation can arrive on another thread. The call is reposted to the UI thread and
		/// rerun there before the buttons are rebuilt.
		/// </summary>
		private void Valve_ValveConfirmation(object sender, ValveConfirmationEventArgs e) {
			if (this.InvokeRequired) {
				this.BeginInvoke((MethodInvoker)(() => Valve_ValveConfirmation(sender, e)));
				return;
			}
			this.PopulateShortcuts();
			this.ApplyTheme(ThemeCollection.CurrentTheme);
		}
		public void PopulateShortcuts() {
			// The list is copied first because disposing a child also removes it from
			// panel.Controls, and walking the live collection while it shrinks would skip
			// controls.
			foreach (Control cntrl in panel.Controls.Cast<Control>().ToList()) {
				cntrl.Dispose();
			}
			panel.Controls.Clear();
			List<OutputPreset> shortcuts = valve.ValveShortcuts;

			// With no shortcuts the valve button spans both rows and the empty panel is taken out.
			// Otherwise the panel is put back in row 1 under a one-row button.
			if (shortcuts.Count == 0) {
				tableLayoutPanel.SetRowSpan(valveButton, 2);
				tableLayoutPanel.Controls.Remove(panel);
			} else {
				tableLayoutPanel.SetRowSpan(valveButton, 1);
				tableLayoutPanel.Controls.Add(panel, 0, 1);
			}
			for (int t = 0; t < shortcuts.Count; t++) {
				MakeButton(shortcuts[t], t, shortcuts.Count);
			}

			// A speed is shown only once the reported speed equals the desired one, and the arrow
			// only when the reported state matches that side. For example, ReportedState Open with
			// matching A speeds gives "◄  N %  Name " plus any B text.
			string speedAText = "";
			string speedBText = "";
			if (valve.ReportedSpeedA != null) {
				if (valve.DesiredSpeedA == valve.ReportedSpeedA) {
					string additionalText = "";
					if (valve.ReportedState == ValveState.Open) {
						additionalText = "◄ ";
					}
					speedAText =  additionalText + string.Format(" {0} % ", valve.ExtendedOutputMapToUserValueA((byte)valve.ReportedSpeedA));
				}
			}
			if (valve.ReportedSpeedB != null) {
				if (valve.DesiredSpeedB == valve.ReportedSpeedB) {
					string additionalText = "";
					if (valve.ReportedState == ValveState.Closed) {
						additionalText = " ►";
					}
					speedBText = string.Format(" {0} % ", valve.ExtendedOutputMapToUserValueB((byte)valve.ReportedSpeedB)) + additionalText;
				}
			}
			
			valveButton.Text = speedAText + " " + valve.Name + " " + speedBText;
		}

		/// <summary>
		/// One preset gets 75% of the panel, centred: a 297-px panel gives width 222 at x 37.
		/// Several presets split the width evenly; three give 99 px each at x 0, 99 and 198.
		/// Integer division can leave spare pixels at the right edge.
		/// </summary>
		private void MakeButton(OutputPreset preset, int index, int total) {
			var btn = new Button();
			btn.Click += PresetButtonClick;
			btn.Tag = preset;
			SetupButton(btn, preset);
			btn.Font = new Font("Segoe UI", 12.0F, FontStyle.Bold, GraphicsUnit.Point, 0);
			// Each button owns its own Font, which is disposed with the button, so repeated
			// rebuilds in PopulateShortcuts don't pile up fonts.
			btn.Disposed += (s, e) => btn.Font.Dispose();
			btn.Height = panel.Height;
			btn.Margin = new Padding(0, 0, 0, 0);
			btn.Padding = new Padding(0, 0, 0, 0);
			panel.Controls.Add(btn);
			if (total == 1) {
				btn.Width = (int)(panel.Width * 0.75);
				btn.Location = new Point((panel.Width - btn.Width) / 2, 0);
			} else {
				btn.Width = panel.Width / total;
				btn.Location = new Point(index * btn.Width, 0);
			}
		}

		/// <summary>
		/// The first matching branch picks the text, and colours are overridden only when the
		/// valve's desired state matches the preset. Other colours stay as the caller left them,
		/// which ApplyTheme sets to theme defaults first.
		/// </summary>
		private void SetupButton(Button btn, OutputPreset preset) {
			string presetText = "";
			// A preset gets the ● marker only when the current and reported states agree, the
			// preset is in that state, and CurrentState is not Unknown. For Open and Closed, the
			// reported speed, mapped to user units and cast to byte, must also equal preset.Speed.
			if (valve.CurrentState != ValveState.Unknown && valve.ReportedState == valve.CurrentState && preset.State == valve.ReportedState) {
				// if current state and reported state are the same and the preset is the reported state as well
				// for stopped state
				if (preset.State == ValveState.Stop) {
					presetText = " ●";
				} else {
					// for closed state
					if (preset.State == ValveState.Closed) {
						if (valve.ReportedSpeedB != null) {
							if ((byte)valve.ExtendedOutputMapToUserValueB((byte)valve.ReportedSpeedB) == preset.Speed) {
								presetText = " ●";
							}
						}
					}
					// for opened state
					if (preset.State == ValveState.Open) {
						if (valve.ReportedSpeedA != null) {
							if ((byte)valve.ExtendedOutputMapToUserValueA((byte)valve.ReportedSpeedA) == preset.Speed) {
								presetText = " ●";
							}
						}
					}
				}
			}

			// A named preset that matches none of the branches below keeps just its name, without
			// the marker.
			if (!string.IsNullOrEmpty(preset.Name)) {
				btn.Text = preset.Name;
			}

			// Unnamed zero-speed presets use the valve's own open or close text. They are
			// highlighted only when the desired speed on that side is also 0.
			if (preset.State == ValveState.Open && preset.Speed == 0 && string.IsNullOrEmpty(preset.Name)) {
				btn.Text = valve.OpenStateText + presetText;
				if (valve.DesiredState == ValveState.Open && valve.DesiredSpeedA == 0) {
					btn.ForeColor = OpenForeColor(ThemeCollection.CurrentTheme);
					btn.BackColor = OpenBackColor(ThemeCollection.CurrentTheme);
				}
			} else if (preset.State == ValveState.Closed && preset.Speed == 0 && string.IsNullOrEmpty(preset.Name)) {
				btn.Text = valve.CloseStateText + presetText;
				if (valve.DesiredState == ValveState.Closed && valve.DesiredSpeedB == 0) {
					btn.ForeColor = ClosedForeColor(ThemeCollection.CurrentTheme);
					btn.BackColor = ClosedBackColor(ThemeCollection.CurrentTheme);
				}
			} else if (preset.State == ValveState.Stop && string.IsNullOrEmpty(preset.Name)) {
				btn.Text = "Stop" + presetText;
				if (valve.DesiredState == ValveState.Stop) {
					btn.ForeColor = ThemeCollection.CurrentTheme.StoppedForeColor;
					btn.BackColor = ThemeCollection.CurrentTheme.StoppedBackColor;
				}
			} else if (preset.State == ValveState.Open && (byte)valve.ExtendedOutputMapToUserValueA(valve.DesiredSpeedA) == preset.Speed) {
				btn.Text = preset.Name + presetText;
				if (valve.DesiredState == ValveState.Open) {
					btn.ForeColor = OpenForeColor(ThemeCollection.CurrentTheme);
					btn.BackColor = OpenBackColor(ThemeCollection.CurrentTheme);
				}
			} else if (preset.State == ValveState.Closed && (byte)valve.ExtendedOutputMapToUserValueB(valve.DesiredSpeedB) == preset.Speed) {
				btn.Text = preset.Name + presetText;
				if (valve.DesiredState == ValveState.Closed) {
					btn.ForeColor = ClosedForeColor(ThemeCollection.CurrentTheme);
					btn.BackColor = ClosedBackColor(ThemeCollection.CurrentTheme);
				}
			} else if (preset.State == ValveState.Stop) {
				btn.Text = preset.Name + presetText;
				if (valve.DesiredState == ValveState.Stop) {
					btn.ForeColor = ThemeCollection.CurrentTheme.StoppedForeColor;
					btn.BackColor = ThemeCollection.CurrentTheme.StoppedBackColor;
				}
			}

			// Named Open and Closed presets get a second line with direction and speed. For
			// example, Open with Speed 40 adds "\r\n◄ 40%".
			if (!string.IsNullOrEmpty(preset.Name)) {
				if (preset.State == ValveState.Open) {
					btn.Text += "\r\n" + string.Format("◄ {0}%", preset.Speed);
				} else if (preset.State == ValveState.Closed) {
					btn.Text += "\r\n" + string.Format("{0}% ►", preset.Speed);
				} 
			}
		}

		/// <summary>
		/// When StopReverseCondition holds, a warning is shown and nothing changes. Otherwise the
		/// user speed is mapped to a command value for its side. Stop passes 0, which
		/// PrepareValveState turns into zeroing both speeds.
		/// </summary>
		private void PresetButtonClick(object sender, EventArgs e) {
			var preset = ((Button)sender).Tag as OutputPreset;
			if (preset != null) {
				if (valve.StopReverseCondition(preset.State)) {

					string title = "Warning";
					string message = "This output must be STOPPED before reversing direction.";
					using (var confirm = new UI.Forms.SecureConfirmForm(title, message, 
							UI.Forms.SecureConfirmForm.Type.OK, UI.Forms.SecureConfirmForm.Severity.Warning)) {
						confirm.StartPosition = FormStartPosition.CenterScreen;
						confirm.ShowDialog();
					}
					return;
				}

				byte desiredSpeed = 0;
				if (preset.State == ValveState.Open) {
					desiredSpeed = valve.ExtendedOutputMapToCommandValueA(preset.Speed);
				} else if (preset.State == ValveState.Closed) {
					desiredSpeed = valve.ExtendedOutputMapToCommandValueB(preset.Speed);
				}

				PrepareValveState(preset.State, desiredSpeed);
			}
		}
		/// <summary>
		/// This handler and the three below all marshal to the UI thread and only redraw the meter.
		/// </summary>
		private void OnDataChanged(object sender, DataPointValueChangedEventArgs e) {
			if (this.InvokeRequired) {
				this.BeginInvoke((MethodInvoker)(() => OnDataChanged(sender, e)));
				return;
			}
			PopulateMeter();
		}
		private void OnDataPointConditionsChanged(object sender, EventArgs e) {
			if (this.InvokeRequired) {
				this.BeginInvoke((MethodInvoker)(() => OnDataPointConditionsChanged(sender, e)));
				return;
			}
			PopulateMeter();
		}
		private void OnCompositeDataChanged(object sender, DataPointValueWithoutUnitsChangedEventArgs e) {
			if (this.InvokeRequired) {
				this.BeginInvoke((MethodInvoker)(() => OnCompositeDataChanged(sender, e)));
				return;
			}
			PopulateMeter();
		}
		private void DataPoint_OnDataPointAlarmSilenced(object sender, DataPointSilencedEventArgs e) {
			if (this.InvokeRequired) {
				this.BeginInvoke((MethodInvoker)(() => DataPoint_OnDataPointAlarmSilenced(sender, e)));
				return;
			}
			PopulateMeter();
		}
		/// <summary>
		/// The first pass resets every preset button to the theme's base colours. The second lets
		/// SetupButton recolour only the preset that matches the desired state, so an old highlight
		/// is cleared.
		/// </summary>
		public void ApplyTheme(Theme theme) {
			foreach (var cntrl in panel.Controls) {
				var btn = cntrl as Button;
				if (btn != null) {
					btn.ForeColor = theme.ForeColor;
					btn.BackColor = theme.BackColor;
				}
			}

			foreach (var cntrl in panel.Controls) {
				var btn = cntrl as Button;
				if (btn != null) {
					var preset = btn.Tag as OutputPreset;
					if (preset != null) {
						SetupButton(btn, preset);
					}
				}
			}
			// While the valve has unsynced changes, the valve button shows the prepped colours.
			if (valve.IsDirty()) {
				valveButton.BackColor = theme.PreppedValveBackColor;
				valveButton.ForeColor = theme.PreppedValveForeColor;
			} else {
				valveButton.BackColor = theme.BackColor;
				valveButton.ForeColor = theme.ForeColor;
			}
			PopulateMeter();
		}

		/// <summary>
		/// These four helpers index the theme's per-state colour tables by the valve's open or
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

		public bool ThemeExempt { get; set; }

		/// <summary>
		/// Only ImmediateAction valves sync from here. The sync event is raised before valve.Sync,
		/// and only when the valve is dirty or not in timeout.
		/// </summary>
		private void TrySync() {
			if (valve.ImmediateAction) {
				if (valve.IsDirty() || !valve.IsInTimeout()) {
					OnOutputControlSync(this, new OutputControlSyncEventArgs(valve));
					valve.Sync(valve);
					this.ApplyTheme(ThemeCollection.CurrentTheme);
				}
			}
		}
		private void openButton_Click(object sender, EventArgs e) {
			PrepareValveState(ValveState.Open);
		}
		private void closeButton_Click(object sender, EventArgs e) {
			PrepareValveState(ValveState.Closed);
		}
		/// <summary>
		/// Nothing changes while the valve is in timeout. A null speed, as from the open and close
		/// handlers, keeps the current speeds. After the valve and its dependents are written,
		/// TrySync and ApplyTheme push the change and redraw.
		/// </summary>
		private void PrepareValveState(ValveState desiredState, byte? desiredSpeed = null) {
			// don't send anything if the valve is busy
			if (valve.IsInTimeout()) {
				return;
			}
			if (!valve.ImmediateAction) {
				// For valves without immediate action that auto-reset, CurrentState goes to
				// Unknown only if no edit is pending. This keeps an already-prepared valve's state
				// intact.
				if (valve.AutoReset || valve.DependentAutoReset(desiredState)) {
					// only reset the movement state if valve is not dirty
					if (!valve.IsDirty()) {
						valve.CurrentState = ValveState.Unknown;
					}
				}
			}
			valve.DesiredState = desiredState;
			if (desiredSpeed != null) {
				if (valve.DesiredState == ValveState.Open) {
					valve.DesiredSpeedA = (byte)desiredSpeed;
				} else if (valve.DesiredState == ValveState.Closed) {
					valve.DesiredSpeedB = (byte)desiredSpeed;
				} else if (valve.DesiredState == ValveState.Stop) {
					valve.DesiredSpeedA = 0;
					valve.DesiredSpeedB = 0;
				}
			}
			// Each dependent output is marked outgoing, has its current state reset to Unknown and
			// gets the state this valve's choice implies.
			var dependents = valve.DependentOutputs(desiredState);
			foreach (var dependent in dependents) {
				var depValve = dependent.Key;
				var depState = dependent.Value;
				depValve.IsOutgoingDependent = true;
				depValve.CurrentState = ValveState.Unknown;
				depValve.DesiredState = depState;
			}
			TrySync();
			this.ApplyTheme(ThemeCollection.CurrentTheme);
		}

		/// <summary>
		/// The meter range comes from the data point. A null value is drawn at Min, and the colour
		/// is set before the value.
		/// </summary>
		private void PopulateMeter() {
			if (dataPoint == null) { return; }
			valveButton.Minimum = dataPoint.Min;
			valveButton.Maximum = dataPoint.Max;
			SetMeterColor();
			valveButton.Value = dataPoint.ValueWithoutUnits != null ? (double)dataPoint.ValueWithoutUnits : dataPoint.Min;
		}
		private void SetMeterColor() {
			DisplayRule rule;

			// if the data has a condition that is not the default
			if (dataPoint.EvaluateRules(out rule) && rule.Condition != DisplayCondition.Default) {
				valveButton.DisplayColor = ThemeCollection.CurrentTheme.MetricValues[rule.Condition.State];
			} else {
				valveButton.DisplayColor = null;
			}
			this.BackColor = ThemeCollection.CurrentTheme.BackColor;
		}

		/// <summary>
		/// The handler fills in the args. A requested shortcut refresh happens even when the action
		/// is then cancelled. DesiredSpeed is a non-nullable byte, so a speed is always passed, and
		/// for Stop that zeroes both speeds.
		/// </summary>
		private void valveButton_Click(object sender, EventArgs e) {
			var eventArgs = new ExtendedOutputDialogRequestedEventArgs(this.pump, this.valve);
			DialogRequired(this, eventArgs);
			if (eventArgs.PopulateShortcuts) {
				this.PopulateShortcuts();
			}
			if (eventArgs.Cancel) return;
			PrepareValveState(eventArgs.DesiredState, eventArgs.DesiredSpeed);
			PopulateShortcuts();
		}
	}

	/// <summary>
	/// Valve and Pump are fixed for handlers. The other properties are written by the handler and
	/// read back by valveButton_Click.
	/// </summary>
	public class ExtendedOutputDialogRequestedEventArgs : EventArgs {
		public Valve Valve { get; private set; }
		public Pump Pump { get; private set; }
		public bool Cancel { get; set; }
		public ValveState DesiredState { get; set; }
		public byte DesiredSpeed { get; set; }
		public bool PopulateShortcuts { get; set; }
		public ExtendedOutputDialogRequestedEventArgs(Pump pump, Valve valve) {
			Pump = pump;
			Valve = valve;
		}
	}
}
