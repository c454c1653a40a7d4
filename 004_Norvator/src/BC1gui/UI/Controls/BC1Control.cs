using System;
using System.Text;
using System.Windows.Forms;

using Norvator.BC1gui.Comm;
using Norvator.Common.Comm;
using Norvator.Common.Comm.EventArgs;
using Norvator.Common.Errors;

namespace Norvator.BC1gui.UI.Controls
{
    /// <summary>
    /// The panel of one remote BC1 unit: its 20x4 screen and keypad over the radio link, the units
    /// a radio search found, and the engine stop and idle broadcasts to every unit. Radio events
    /// arrive on the radio's threads and are handled on the UI thread.
    /// </summary>
    /// <remarks>
    /// Addressed frames both ways are [60|61|62] len tries tries mac3 type payload FF FF, with the
    /// peer's address at 4..6. A screen (05) carries four 20-character ASCII lines at 8..87, a
    /// refusal (CF) two at 8..47, the layout of Radio.Refuse. Connect (C0), keepalive (FF) and
    /// disconnect (CC) carry none.
    /// </remarks>
    public partial class BC1Control : UserControl
    {
        #region Constants

        /// <summary>
        /// The unit's keys, one bit each, as Radio.SendButton sends them.
        /// </summary>
        internal enum Key : ushort
        {
            Up = 0x0001,
            Down = 0x0002,
            Left = 0x0004,
            Right = 0x0008,
            Enter = 0x0010,
            Escape = 0x0020,
        }

        internal enum LinkState
        {
            Disconnected,
            Connecting,
            Connected,
        }

        internal const int LINES_INDEX = 8;
        internal const int LINE_LENGTH = 20;
        internal const int SCREEN_LINES = 4;
        internal const int REFUSE_LINES = 2;

        #endregion Constants

        private Radio radio;
        private MAC unit = MAC.Empty;
        private string unitName = "";
        private DateTimeOffset lastHeard;
        private DateTimeOffset lastSent;

        public BC1Control()
        {
            InitializeComponent();
            ShowLines("", "No unit connected.", "", "");
            UpdateButtons();
        }

        /// <summary>
        /// The lines the display shows.
        /// </summary>
        internal string[] Lines { get; private set; }

        internal LinkState State { get; private set; }

        /// <summary>
        /// Takes the started radio: units are searched for once it is configured.
        /// </summary>
        public void Init(Radio radio)
        {
            this.radio = radio;

            // The radio's events are handed to this control's thread, which needs a handle even
            // while the control is hidden.
            if (!IsHandleCreated)
            {
                CreateHandle();
            }

            radio.OnRadioConnected += Radio_OnRadioConnected;
            radio.OnRadioConnectionFailed += Radio_OnRadioConnectionFailed;
            radio.OnDataReceived += Radio_OnDataReceived;
            radio.RadioInfo.OnDiscoveredRadio += RadioInfo_OnDiscoveredRadio;

            highPowerCheckBox.Checked = Program.PumpCollection.BC1HighPower;
            highPowerCheckBox.CheckedChanged += highPowerCheckBox_CheckedChanged;
            statusLabel.Text = "Waiting for the radio...";
            linkTimer.Start();
            UpdateButtons();
        }

        /// <summary>
        /// The text lines of a screen or refusal frame, or null when the frame is too short.
        /// </summary>
        internal static string[] DecodeLines(byte[] frame, int count)
        {
            if (frame.Length < LINES_INDEX + count * LINE_LENGTH + 2)
            {
                return null;
            }

            string[] lines = new string[count];
            for (int i = 0; i < count; i++)
            {
                lines[i] = Encoding.ASCII.GetString(frame, LINES_INDEX + i * LINE_LENGTH, LINE_LENGTH);
            }
            return lines;
        }

        private void ShowLines(params string[] lines)
        {
            Lines = lines;
            for (int i = 0; i < SCREEN_LINES; i++)
            {
                display.Write(i < lines.Length ? lines[i] : "", i);
            }
        }

        private void UpdateButtons()
        {
            bool ready = radio != null;
            searchButton.Enabled = ready;
            connectButton.Enabled = ready && State == LinkState.Disconnected && unitList.SelectedItem != null;
            disconnectButton.Enabled = ready && State != LinkState.Disconnected;
            stopButton.Enabled = ready;
            idleButton.Enabled = ready;
            highPowerCheckBox.Enabled = ready;
            foreach (Control key in keypad.Controls)
            {
                key.Enabled = State == LinkState.Connected;
            }
        }

        /// <summary>
        /// Runs the action on this control's thread, unless the control is gone.
        /// </summary>
        private void OnUiThread(MethodInvoker action)
        {
            if (IsHandleCreated && !IsDisposed)
            {
                BeginInvoke(action);
            }
        }

        #region Radio events

        private void Radio_OnRadioConnected(object sender, EventArgs e)
        {
            OnUiThread(delegate
            {
                Program.Errors[ErrorCondition.R_RadioUnit_DeadOnStart].Active = false;
                statusLabel.Text = "Radio " + radio.RadioInfo.LocalMAC + " ready";
                radio.Search();
            });
        }

        private void Radio_OnRadioConnectionFailed(object sender, EventArgs e)
        {
            OnUiThread(delegate
            {
                Program.Errors[ErrorCondition.R_RadioUnit_DeadOnStart].Active = true;
                statusLabel.Text = "The radio does not answer.";
            });
        }

        private void RadioInfo_OnDiscoveredRadio(object sender, DiscoveredRadioEventArgs e)
        {
            OnUiThread(delegate
            {
                foreach (RadioItem item in unitList.Items)
                {
                    if (item.Address == e.Value.Address)
                    {
                        return;
                    }
                }
                unitList.Items.Add(e.Value);

                // The unit last connected to is chosen again.
                if (unitList.SelectedItem == null && e.Value.Address == Program.PumpCollection.BC1PairedWith)
                {
                    unitList.SelectedItem = e.Value;
                }
            });
        }

        private void Radio_OnDataReceived(object sender, DataReceivedEventArgs e)
        {
            OnUiThread(delegate { HandleFrame(e.Data); });
        }

        #endregion Radio events

        /// <summary>
        /// Takes the addressed frames: a unit asking to connect is refused, and the connected
        /// unit's screens, keepalives, refusal and disconnect are shown.
        /// </summary>
        private void HandleFrame(byte[] frame)
        {
            if (frame.Length < 10 ||
                (frame[0] != Radio.DATAPACKET_LOWPOWER && frame[0] != Radio.DATAPACKET_HIGHPOWER && frame[0] != Radio.DATAPACKET_ROUTED))
            {
                return;
            }

            MAC sender = new MAC(frame[4], frame[5], frame[6]);
            byte type = frame[7];

            // This tablet is a remote, not a unit: whoever asks to connect to it is told so.
            if (type == Radio.DATAPACKET_CONNECT)
            {
                Program.Log("Refusing the connection asked for by {0}.", sender);
                radio.Refuse(frame[0], frame[2], sender);
                return;
            }

            if (State == LinkState.Disconnected || sender != unit)
            {
                return;
            }
            lastHeard = DateTimeOffset.UtcNow;

            if (type == Radio.DATAPACKET_SCREEN)
            {
                string[] lines = DecodeLines(frame, SCREEN_LINES);
                if (lines == null)
                {
                    return;
                }
                if (State == LinkState.Connecting)
                {
                    Linked();
                }
                ShowLines(lines);
            }
            else if (type == Radio.DATAPACKET_CONNECTIONREFUSED)
            {
                string[] lines = DecodeLines(frame, REFUSE_LINES);
                Program.Log("{0} refused the connection.", unitName);
                EndLink(lines ?? new[] { "Connection refused." });
            }
            else if (type == Radio.DATAPACKET_DISCONNECT)
            {
                Program.Log("{0} disconnected.", unitName);
                EndLink("", "Disconnected by", unitName);
            }
        }

        /// <summary>
        /// The unit answered: the link is up and the unit is remembered as the paired one.
        /// </summary>
        private void Linked()
        {
            State = LinkState.Connected;
            statusLabel.Text = "Connected to " + unitName;
            Program.Log("Connected to {0} ({1}).", unitName, unit);
            UpdateButtons();

            if (Program.PumpCollection.BC1PairedWith != unit)
            {
                Program.PumpCollection.BC1PairedWith = unit;
                Program.SaveConfig();
            }
        }

        private void EndLink(params string[] lines)
        {
            State = LinkState.Disconnected;
            unit = MAC.Empty;
            statusLabel.Text = "Not connected";
            ShowLines(lines);
            UpdateButtons();
        }

        #region Timer

        /// <summary>
        /// A unit silent for BC1Timeout seconds is given up; the link is kept alive at a third of
        /// that.
        /// </summary>
        private void linkTimer_Tick(object sender, EventArgs e)
        {
            if (State == LinkState.Disconnected)
            {
                return;
            }

            int timeout = Program.PumpCollection.BC1Timeout;
            DateTimeOffset now = DateTimeOffset.UtcNow;
            if ((now - lastHeard).TotalSeconds > timeout)
            {
                Program.Log("No response from {0}.", unitName);
                EndLink("", "No response from", unitName);
            }
            else if (State == LinkState.Connected && (now - lastSent).TotalSeconds >= Math.Max(1, timeout / 3))
            {
                lastSent = now;
                radio.KeepAlive(unit);
            }
        }

        #endregion Timer

        #region Buttons

        private void searchButton_Click(object sender, EventArgs e)
        {
            radio.Search();
        }

        private void unitList_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateButtons();
        }

        private void connectButton_Click(object sender, EventArgs e)
        {
            RadioItem item = unitList.SelectedItem as RadioItem;
            if (item == null)
            {
                return;
            }

            unit = item.Address;
            unitName = item.Name;
            State = LinkState.Connecting;
            lastHeard = DateTimeOffset.UtcNow;
            statusLabel.Text = "Connecting to " + unitName + "...";
            ShowLines("", "Connecting to", unitName, "");
            UpdateButtons();
            lastSent = DateTimeOffset.UtcNow;
            radio.Connect(unit);
        }

        private void disconnectButton_Click(object sender, EventArgs e)
        {
            radio.Disconnect(unit);
            Program.Log("Disconnected from {0}.", unitName);
            EndLink("", "No unit connected.");
        }

        private void key_Click(object sender, EventArgs e)
        {
            lastSent = DateTimeOffset.UtcNow;
            radio.SendButton(unit, (ushort)(Key)((Control)sender).Tag);
        }

        private void stopButton_Click(object sender, EventArgs e)
        {
            Program.Log("Broadcasting engine stop.");
            radio.BroadcastEngineStop();
        }

        private void idleButton_Click(object sender, EventArgs e)
        {
            Program.Log("Broadcasting engine idle.");
            radio.BroadcastEngineIdle();
        }

        /// <summary>
        /// The power level is part of the radio's configuration, so the radio is configured again.
        /// </summary>
        private void highPowerCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            Program.PumpCollection.BC1HighPower = highPowerCheckBox.Checked;
            Program.SaveConfig();
            radio.Setup();
        }

        #endregion Buttons
    }
}
