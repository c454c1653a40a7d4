using System;
using System.IO.Ports;
using System.Windows.Forms;
using Norvator.Common.Comm;
using Norvator.Common.Comm.EventArgs;
using Norvator.RadioCheck.Comm;

namespace Norvator.RadioCheck.UI
{
    /// <summary>
    /// Opens the radio on a chosen port, lists the radios a search finds and pings the selected
    /// one once a second while Ping is down, charting its TX and RX history. Radio events arrive
    /// on the radio's threads and are passed to the form's thread with BeginInvoke.
    /// </summary>
    public partial class MainForm : Form
    {
        private Radio radio;

        /// <summary>
        /// The radio of the last ping sent: a pong does not say whom it came from.
        /// </summary>
        private RadioItem pingedItem;

        public MainForm()
        {
            InitializeComponent();
            portBox.Items.AddRange(SerialPort.GetPortNames());
            Program.Logged += ShowLog;
        }

        /// <summary>
        /// A port that can't be opened is only logged, and another can be tried.
        /// </summary>
        internal void OpenRadio(string port)
        {
            try
            {
                radio = new Radio(port);
            }
            catch (Exception ex)
            {
                Program.Log("Cannot open the radio on {0}: {1}", port, ex.Message);
                return;
            }

            radio.OnRadioConnected += Radio_OnRadioConnected;
            radio.OnPongReceived += Radio_OnPongReceived;
            radio.RadioInfo.OnDiscoveredRadio += RadioInfo_OnDiscoveredRadio;
            radio.Start();

            portBox.Enabled = openButton.Enabled = false;
            searchButton.Enabled = pingButton.Enabled = true;
        }

        internal void PingSelected()
        {
            var item = radioList.SelectedItem as RadioItem;
            if (item == null)
            {
                Program.Log("No radio selected to ping.");
                pingButton.Checked = false;
                return;
            }

            pingedItem = item;
            radio.Ping(item);
        }

        /// <summary>
        /// Records the pong in the item's history and shows that history on both charts.
        /// </summary>
        internal void ShowPong(RadioItem item, PongEventArgs e)
        {
            item.SetStats(e.Pass, false, e.RSSI_TX, e.RSSI_RX, e.Score, e.Power);
            item.Record();
            txChart.Attach(item);
            rxChart.Attach(item);
            Program.Log("{0}: {1}", item, e);
        }

        private void ShowLog(string line)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action<string>(ShowLog), line);
                return;
            }

            logList.Items.Add(line);
            logList.TopIndex = logList.Items.Count - 1;
        }

        /// <summary>
        /// A (re)connected radio has forgotten its search results, so the list starts again.
        /// </summary>
        private void Radio_OnRadioConnected(object sender, EventArgs e)
        {
            BeginInvoke(new Action(() =>
            {
                radioList.Items.Clear();
                radio.Search();
            }));
        }

        private void RadioInfo_OnDiscoveredRadio(object sender, DiscoveredRadioEventArgs e)
        {
            BeginInvoke(new Action(() => radioList.Items.Add(e.Value)));
        }

        private void Radio_OnPongReceived(object sender, PongEventArgs e)
        {
            RadioItem item = pingedItem;
            BeginInvoke(new Action(() => ShowPong(item, e)));
        }

        private void openButton_Click(object sender, EventArgs e)
        {
            OpenRadio(portBox.Text);
        }

        private void searchButton_Click(object sender, EventArgs e)
        {
            radio.Search();
        }

        private void pingButton_CheckedChanged(object sender, EventArgs e)
        {
            pingTimer.Enabled = pingButton.Checked;
            if (pingButton.Checked)
            {
                PingSelected();
            }
        }

        private void pingTimer_Tick(object sender, EventArgs e)
        {
            PingSelected();
        }

        private void MainForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            Program.Logged -= ShowLog;
            radio?.Dispose();
        }
    }
}
