/*
 * Drives PumpDetailControl and SetExtendedOutputDialog inside a real hidden form and checks what
 * reaches the data daemon's outgoing queue and what the pump model reports back. Each test gets a
 * new instance, which sets the dark theme and points the static Program.Data and Program.Pumps at
 * a fresh daemon and pump collection before the panel is built. The queue is read through
 * reflection without dequeuing, so later assertions see every packet queued so far. Modal
 * confirmations and dialogs are answered by a WinForms timer that runs inside the dialog's own
 * message loop.
 */
using Norvator.BC2gui;
using Norvator.BC2gui.UI.Controls;
using Norvator.BC2gui.UI.Dialogs;
using Norvator.Common;
using Norvator.Common.Comm;
using Norvator.Common.Comm.Packets;
using Norvator.Common.Data;
using Norvator.Common.UI.Controls;
using Norvator.Common.UI.Forms;
using Norvator.Common.UI.Themes;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Norvator.Tests
{
    public class PumpDetailTests : IDisposable
    {
        /// <summary>
        /// The daemon is built on localhost with port 0 and every option flag false; the tests only
        /// inspect its queue and feed it frames directly.
        /// </summary>
        private readonly DataDaemon daemon = new DataDaemon("", "", "", "localhost", 0, false, false, false, false, false);
        private readonly PumpCollection pumps = new PumpCollection();
        private readonly Pump pump;
        private readonly PumpDetailControl panel;
        private readonly Form host = new Form { ClientSize = new Size(1303, 631) };

        public PumpDetailTests()
        {
            // The theme is initialised before the panel is created, so the controls are built with
            // it.
            ThemeCollection.InitTheme("Dark", false);
            pump = pumps.CreateNew();
            pumps.Add(pump);
            // The panel and its commands reach the daemon and the pumps through these static
            // properties, so they are set before the panel exists.
            Program.Data = daemon;
            Program.Pumps = pumps;
            panel = new PumpDetailControl();
            host.Controls.Add(panel);
        }

        public void Dispose()
        {
            host.Dispose();
            daemon.Dispose();
        }

        private List<BaseOutgoingPacket> Queued()
        {
            // The private outgoing field is read by reflection, and ToList takes a snapshot, so
            // nothing is removed from the queue.
            var queue = (ConcurrentQueue<BaseOutgoingPacket>)typeof(DataDaemon)
                .GetField("outgoing", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(daemon);
            return queue.ToList();
        }

        /// <summary>
        /// Runs the action while a timer hands each modal dialog that opens to answer; returns how
        /// many dialogs were answered.
        /// </summary>
        private static int WithDialogs<T>(Action action, Action<T> answer) where T : Form
        {
            // The tick handler runs on the UI thread while the modal dialog opened by action pumps
            // messages, so the dialog is found and answered while action is still blocked.
            int answered = 0;
            Exception failure = null;
            using (var timer = new System.Windows.Forms.Timer { Interval = 50 })
            {
                timer.Tick += (s, e) =>
                {
                    // Only visible forms of type T count; the list is copied because setting
                    // DialogResult closes the form and changes Application.OpenForms.
                    foreach (T form in Application.OpenForms.OfType<T>().Where(x => x.Visible).ToList())
                    {
                        answered++;
                        try
                        {
                            answer(form);
                        }
                        catch (Exception ex)
                        {
                            // A failing answer is stored and the dialog is cancelled so that
                            // action can return; the exception is rethrown after the timer is
                            // disposed.
                            failure = ex;
                            form.DialogResult = DialogResult.Cancel;
                        }
                    }
                };
                timer.Start();
                action();
            }
            if (failure != null)
            {
                // ExceptionDispatchInfo rethrows the stored exception with its original stack
                // trace.
                ExceptionDispatchInfo.Capture(failure).Throw();
            }
            return answered;
        }

        private static int Confirming(DialogResult result, Action action)
        {
            // The count is the number of confirmation forms shown, so 0 means the action went
            // ahead without asking.
            return WithDialogs<SecureConfirmForm>(action, form => form.DialogResult = result);
        }

        private static T Find<T>(Control root, string name) where T : Control
        {
            // The search goes through all nested controls, and Single fails the test if the name
            // is missing or appears twice.
            return (T)root.Controls.Find(name, true).Single();
        }

        private void Show(Pump p)
        {
            panel.Populate(p);
            host.Show();
            // DoEvents processes the pending show and layout messages, so visibility and text are
            // up to date before assertions read them.
            Application.DoEvents();
        }

        private static int ValveBits(byte[] data, int index)
        {
            // Valve states take two bits each, four valves per byte: index 5 reads byte 1 shifted
            // right by 2 and masked to its low two bits.
            return (data[index / 4] >> ((index % 4) * 2)) & 0x03;
        }

        [Fact]
        public void StartStopIdle_QueueEngineCommandsAndPanelShowsTheReportedState()
        {
            // With every confirmation off, each command must be queued without a dialog.
            pumps.ConfirmStart = pumps.ConfirmStop = pumps.ConfirmIdle = false;
            panel.Populate(pump);

            Assert.Equal(0, Confirming(DialogResult.Cancel, panel.StartPump));
            Assert.Equal(0, Confirming(DialogResult.Cancel, panel.StopPump));
            Assert.Equal(0, Confirming(DialogResult.Cancel, panel.IdlePump));

            List<BaseOutgoingPacket> queued = Queued();
            Assert.IsType<OutgoingStartPacket>(queued[0]);
            Assert.IsType<OutgoingStopPacket>(queued[1]);
            Assert.IsType<OutgoingIdlePacket>(queued[2]);
            // Packets are queued in call order, and each is addressed to the panel's pump.
            Assert.All(queued, x => Assert.Equal(pump.ID, x.Destination));

            // Engine data as a pump sends it over cell/sat, status 0x01: idle.
            daemon.OnPumpIDRequested += (s, e) => e.Pump = e.ID == pump.ID ? pump : null;
            daemon.ReadCellIncoming(new byte[] { 11, pump.ID, 9, 0, 0, 0x15, 0x01, 32, 10, 30, 40, 60 });
            Assert.Equal("IDLE", PumpDetailControl.EngineStateText(pump));
        }

        [Fact]
        public void Confirmations_AreAskedOnlyWhereTheCollectionSaysSo()
        {
            pumps.ConfirmStart = true;
            pumps.ConfirmStop = false;
            panel.Populate(pump);

            Assert.Equal(1, Confirming(DialogResult.Cancel, panel.StartPump));
            Assert.Empty(Queued());

            // Cancelling the first confirmation queued nothing, so the single packet now comes
            // from this confirmed start.
            Assert.Equal(1, Confirming(DialogResult.OK, panel.StartPump));
            Assert.IsType<OutgoingStartPacket>(Queued().Single());

            // Stop needs no confirmation here, so no dialog opens and the stop packet is queued
            // behind the start.
            Assert.Equal(0, Confirming(DialogResult.OK, panel.StopPump));
            Assert.IsType<OutgoingStopPacket>(Queued().Last());
        }

        [Fact]
        public void SpeedLimits_ClampToMinAndMaxRPM()
        {
            Assert.Equal(StaticProperties.MAX_RPM, PumpDetailControl.LimitRPM(StaticProperties.MAX_RPM + 1));
            Assert.Equal(StaticProperties.MIN_RPM, PumpDetailControl.LimitRPM(0));
            Assert.Equal(1500, PumpDetailControl.LimitRPM(1500));

            panel.Populate(pump);
            // SetSpeed goes through the same clamp, so 5000 arrives in the packet as MAX_RPM.
            panel.SetSpeed(5000);
            Assert.Equal(StaticProperties.MAX_RPM, ((OutgoingSpeedPacket)Queued().Single()).CommandedRPM);
        }

        [Fact]
        public void SpeedAndCruise_ReachTheQueueForThePump()
        {
            panel.Populate(pump);

            panel.SetSpeed(1500);
            // The cruise command takes the minimum and the maximum pressure in that order.
            panel.SetCruise(40, 120);

            var speed = (OutgoingSpeedPacket)Queued()[0];
            Assert.Same(pump, speed.Pump);
            Assert.Equal(1500, speed.CommandedRPM);
            var cruise = (OutgoingCruisePacket)Queued()[1];
            Assert.Equal(40, cruise.PressureMin);
            Assert.Equal(120, cruise.PressureMax);
        }

        [Fact]
        public void OnOffValves_ImmediateOneIsSentAtOnceOthersWaitForSend()
        {
            var main = new Valve { Name = "Main", Index = 0, ImmediateAction = true };
            var drain = new Valve { Name = "Drain", Index = 1 };
            pump.Valves.Add(main);
            pump.Valves.Add(drain);
            panel.Populate(pump);

            // Main is an immediate-action valve, so toggling it queues a valve packet at once with
            // index 0 set to Open.
            panel.ToggleValve(main);
            var open = (OutgoingValvePacket)Queued().Single();
            Assert.Equal((int)ValveState.Open, ValveBits(open.Data, 0));

            panel.ToggleValve(drain);
            // Toggling Drain only marks it; the queue still holds Main's single packet.
            Assert.Single(Queued());

            panel.SendQueuedValves();
            var queued = (OutgoingValvePacket)Queued().Last();
            // The packet sent by SendQueuedValves is a plain send with no immediate-action valve,
            // and it carries Drain's Open at index 1.
            Assert.Null(queued.ImmediateActionValve);
            Assert.Equal((int)ValveState.Open, ValveBits(queued.Data, 1));
        }

        [Fact]
        public void ProportionalValve_DirectionBFromTheDialogReachesThePumpAndItsConfirmationComesBack()
        {
            var boom = new Valve { Name = "Boom", Index = 2, IsProportional = true, ImmediateAction = true };
            pump.Valves.Add(boom);
            Show(pump);
            var valveButton = Find<MeterButton>(panel, "valveButton");

            // The click on the valve button has to open exactly one SetExtendedOutputDialog, which
            // is answered with direction B and five +10 steps, i.e. 50 %.
            int dialogs = WithDialogs<SetExtendedOutputDialog>(valveButton.PerformClick, dialog =>
            {
                Find<RadioButton>(dialog, "bRadioButton").Checked = true;
                for (int i = 0; i < 5; i++)
                {
                    Find<Button>(dialog, "bPlus10Button").PerformClick();
                }
                Find<Button>(dialog, "OKbutton").PerformClick();
            });

            Assert.Equal(1, dialogs);
            var packet = (OutgoingExtendedOutputPacket)Queued().Single();
            // The dialog's 50 % is sent as raw 100 in direction B, so raw speed is twice the
            // percentage.
            Assert.Contains("2 - Boom: Closed A 0 B 100", pump.DecodeToPumpExtendedOutputToString(packet.Data));

            // The pump reports direction B at the commanded speed.
            var report = new byte[8 + 3 * 2];
            // Boom is index 2, so its reported direction sits in bits 4 and 5 of byte 0.
            report[0] = (byte)((int)FromPumpOutputState.DirectionB << 4);
            // Speed bytes start at 8 with two per valve, A then B, so Boom's B speed is at 8 + 2 *
            // 2 + 1 = 13.
            report[8 + 2 * 2 + 1] = 100;
            pump.DecodeFromPumpExtendedOutput(report);
            Application.DoEvents();

            // Direction B is reported as the Closed state, and raw 100 is shown on the button as
            // 50 %.
            Assert.Equal(ValveState.Closed, boom.ReportedState);
            Assert.Contains("50 %  ►", valveButton.Text);
        }

        [Fact]
        public void ValveEncodings_CarryTwoBitsPerStateAndDecodeBack()
        {
            var a = new Valve { Name = "A", Index = 0, DesiredState = ValveState.Open };
            var b = new Valve { Name = "B", Index = 1, DesiredState = ValveState.Closed, DesiredSpeedB = 120 };
            var c = new Valve { Name = "C", Index = 5, DesiredState = ValveState.Stop };
            var d = new Valve { Name = "D", Index = 6, DesiredState = ValveState.Open, ImmediateAction = true };
            pump.Valves.AddRange(new[] { a, b, c, d });

            // A plain send applies every valve but the immediate-action one, which keeps its
            // current state; an immediate send applies only that valve.
            byte[] valves = pump.EncodedValveData(null);
            // Byte 0 holds indexes 0 to 3 and byte 1 holds 4 to 7; C's Stop lands in bits 2 and 3
            // of byte 1, while D at index 6 stays 0 and decodes as Unknown.
            Assert.Equal(new byte[] { 0x09, 0x0C, 0, 0, 0, 0, 0, 0 }, valves);
            Assert.Equal("0 - A: Open, 1 - B: Closed, 5 - C: Stop, 6 - D: Unknown", pump.DecodeValvesToString(valves));
            Assert.Equal("0 - A: Unknown, 1 - B: Unknown, 5 - C: Unknown, 6 - D: Open", pump.DecodeValvesToString(pump.EncodedValveData(d)));

            byte[] outputs = pump.EncodedExtendedOutputData(null);
            // Eight state bytes come first, then two speed bytes for each index up to the highest,
            // 6, which gives 7 pairs.
            Assert.Equal(8 + 7 * 2, outputs.Length);
            Assert.Equal("0 - A: Open A 0 B 0, 1 - B: Closed A 0 B 120, 5 - C: Stop A 0 B 0, 6 - D: Unknown A 0 B 0",
                pump.DecodeToPumpExtendedOutputToString(outputs));

            // The pump's report: A runs direction A at 80, B direction B at 60, the others stopped.
            var report = new byte[8 + 7 * 2];
            // A's direction is in bits 0 and 1 and B's in bits 2 and 3; A's speed A is at byte 8
            // and B's speed B at 8 + 1 * 2 + 1 = 11.
            report[0] = (byte)((int)FromPumpOutputState.DirectionA | (int)FromPumpOutputState.DirectionB << 2);
            report[8] = 80;
            report[8 + 3] = 60;
            pump.DecodeFromPumpExtendedOutput(report);
            Assert.Equal(ValveState.Open, a.ReportedState);
            Assert.Equal((byte?)80, a.ReportedSpeedA);
            Assert.Equal(ValveState.Closed, b.ReportedState);
            Assert.Equal((byte?)60, b.ReportedSpeedB);
            // C has no direction bits set, so it is reported as Stop.
            Assert.Equal(ValveState.Stop, c.ReportedState);
        }

        [Fact]
        public void PresetsAndShortcuts_FollowTheValveRules()
        {
            var valve = new Valve { Name = "Boom", Index = 0, IsProportional = true };
            pump.Valves.Add(valve);

            // A and B are shortcuts from the start; favourites past the fourth shortcut are left out.
            valve.ExtendedOutputPreset1.Shortcut = true;
            valve.ExtendedOutputPreset2.Shortcut = true;
            valve.ExtendedOutputPreset3.Shortcut = true;
            Assert.Equal(new[] { valve.ExtendedOutputPresetA, valve.ExtendedOutputPresetB, valve.ExtendedOutputPreset1, valve.ExtendedOutputPreset2 },
                valve.ValveShortcuts);

            valve.ExtendedOutputPreset1.State = ValveState.Closed;
            valve.ExtendedOutputPreset1.Speed = 30;
            using (var dialog = new SetExtendedOutputDialog(pump, valve))
            {
                dialog.Show();
                Application.DoEvents();
                // Opening the dialog counts as no change.
                Assert.False(dialog.SettingsChanged);
                // At four shortcuts the unchecked boxes are locked.
                Assert.False(Find<SliderCheckBox>(dialog, "presetStopShortcutCheck").Enabled);

                // Getting a favourite preset loads its state and speed into the dialog's
                // selection.
                Find<Button>(dialog, "presetFav1GetButton").PerformClick();
                Assert.Equal(ValveState.Closed, dialog.SelectedValveState);
                Assert.Equal(30, dialog.SelectedSpeed);

                valve.ExtendedOutputPreset2.Shortcut = false;
                valve.ExtendedOutputPreset3.Shortcut = false;
                // The dialog follows the presets' changes while it is open, so unticking two
                // shortcuts marks the settings changed and, with three shortcuts left, unlocks the
                // boxes.
                Assert.True(dialog.SettingsChanged);
                Assert.True(Find<SliderCheckBox>(dialog, "presetStopShortcutCheck").Enabled);
            }

            // A valve running direction B at raw 120 of 200 opens the dialog on B at 60 %.
            valve.ReportedState = ValveState.Closed;
            valve.ReportedSpeedB = 120;
            SetExtendedOutputDialog closed;
            using (var dialog = closed = new SetExtendedOutputDialog(pump, valve))
            {
                Assert.Equal(ValveState.Closed, dialog.SelectedValveState);
                // The selected speed is the reported raw value as a percentage of 200: 120 becomes
                // 60.
                Assert.Equal(60, dialog.SelectedSpeed);
            }
            // A closed dialog leaves nothing behind on the valve's presets, and its blink timer stops.
            var handlers = (System.ComponentModel.PropertyChangedEventHandler)typeof(OutputPreset).GetField("PropertyChanged", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(valve.ExtendedOutputPreset1);
            Assert.DoesNotContain(handlers?.GetInvocationList() ?? new Delegate[0], x => x.Target == closed);
            Assert.False(((System.Windows.Forms.Timer)typeof(SetExtendedOutputDialog).GetField("blinkTimer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(closed)).Enabled);
        }

        [Fact]
        public void TextAndKillPower_AreConfirmedAndAnEmptyTextIsNotSent()
        {
            panel.Populate(pump);

            // Whitespace-only text is rejected before any confirmation is asked, so no dialog
            // opens and nothing is queued.
            Assert.Equal(0, Confirming(DialogResult.OK, () => panel.SendText(" ")));
            Assert.Empty(Queued());

            Assert.Equal(1, Confirming(DialogResult.OK, () => panel.SendText("Hello pump")));
            Assert.Equal("Hello pump", ((OutgoingTextPacket)Queued().Single()).Message);

            Assert.Equal(1, Confirming(DialogResult.Cancel, panel.KillPower));
            // A cancelled kill-power leaves only the text packet in the queue.
            Assert.Single(Queued());
            Assert.Equal(1, Confirming(DialogResult.OK, panel.KillPower));
            Assert.IsType<OutgoingKillPowerPacket>(Queued().Last());
        }

        [Fact]
        public void PumpButton_RunsThePumpStirSequence()
        {
            pump.ResumeRecircEnabled = true;
            // With no hydraulic delay the sequence can run through to its end well within the wait
            // below.
            pump.ResumeHydraulicDelay = 0;
            // As MainForm.Populate: the first pump is shown before its machine exists.
            Show(pump);
            pump.InitPumpStir();
            // The panel shows the stir controls for a machine created after the pump was first
            // shown.
            Assert.True(Find<Panel>(panel, "pumpStirPanel").Visible);
            var states = new List<PumpStirStateMachine.State>();
            var done = new ManualResetEventSlim();
            pump.PumpStir.OnPumpStirStateChanged += (s, e) =>
            {
                // The state event is raised on the machine's own thread, so the list is locked on
                // both sides.
                lock (states)
                {
                    states.Add(e.NewState);
                }
                if (e.NewState == PumpStirStateMachine.State.Default)
                {
                    done.Set();
                }
            };

            Find<Button>(panel, "pumpButton").PerformClick();

            // The machine's thread may report WaitOnDelay before the button's CallPump is reported.
            Assert.True(done.Wait(TimeSpan.FromSeconds(5)));
            lock (states)
            {
                // The first three states are sorted before comparing because their order across
                // threads can vary; the expected array is therefore in enum order.
                Assert.Equal(new[] { PumpStirStateMachine.State.CallPump, PumpStirStateMachine.State.WaitOnDelay,
                    PumpStirStateMachine.State.ResumeRPM }, states.Take(3).OrderBy(x => x).ToArray());
                Assert.Equal(PumpStirStateMachine.State.Default, states.Last());
            }
        }

        [Fact]
        public void SilencedAlarm_StaysSilentUntilTheConditionChanges()
        {
            DataPoint dp = pump[DataTypes.PressureOut];
            dp.ShowInMain = true;
            // The danger rule fires above 100 psi.
            dp.Rules.Add(new DisplayRule(DataUnits.PoundsPerSquareInch)
            {
                Condition = new DisplayCondition(DisplayConditionState.Danger, Color.Red),
                Evaluation = new DisplayEvaluation(DisplayEvaluationState.GreaterThan),
                Value = 100,
            });
            Show(pump);
            var silence = Find<Button>(panel, "silence" + DataTypes.PressureOut);

            dp.ValueIsMeaningful = true;
            dp.Raw = 150;
            // Program.Blink is flipped before each check, so the panel's blink-driven update has
            // run and the silence button shows the current alarm state.
            Program.Blink = !Program.Blink;
            Assert.True(silence.Visible);
            silence.PerformClick();
            Assert.True(dp.Silenced);

            dp.Raw = 160;
            // Staying in danger at a new value does not clear the silence.
            Assert.True(dp.Silenced);

            dp.Raw = 50;
            // Dropping below the limit and going back into danger counts as a new condition, so
            // the alarm sounds again and the button is reset to SILENCE.
            dp.Raw = 150;
            Program.Blink = !Program.Blink;
            Assert.False(dp.Silenced);
            Assert.Equal("SILENCE", silence.Text);
        }
    }
}
