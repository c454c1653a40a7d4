/*
 * Shows the data daemon's log, packet history, send queue and state objects on tabs, and sends
 * diagnostic commands and injected bytes to the daemon. Daemon events and log writes may come from
 * threads other than the UI thread. Their handlers therefore only fill the LogWriter buffer or set
 * volatile fields, and a 500 ms UI timer copies that state into the controls. Extended-command
 * answers reach the UI thread through BeginInvoke instead.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Norvator.Common.Comm;
using Norvator.Common.Comm.EventArgs;
using Norvator.Common.Data;
using Norvator.Common.Utils;

namespace Norvator.BC2gui.Diagnostics
{
    /// <summary>
    /// Shows what the DataDaemon and its modules expose: the program log, the packet history, the
    /// send queue and the radio, cell/sat and CLI state. It also offers the daemon's diagnostic
    /// calls: an extended command to one pump, whose answers are listed, and injecting bytes as if
    /// they came from the internet gateway. Closing only hides it, since the main form reuses it.
    /// </summary>
    public class DebugWindow : Form
    {
        /// <summary>
        /// Collects log text from any thread; the window's timer moves it into the log box.
        /// </summary>
        private class LogWriter : TextWriter
        {
            /// <summary>
            /// Every access locks this builder, so a Take never returns half of a concurrent Write.
            /// </summary>
            private readonly StringBuilder pending = new StringBuilder();

            public override Encoding Encoding => Encoding.UTF8;

            public override void Write(char value)
            {
                lock (pending)
                {
                    pending.Append(value);
                }
            }

            /// <summary>
            /// Appends the whole string under one lock instead of falling back to char-by-char
            /// writes.
            /// </summary>
            public override void Write(string value)
            {
                lock (pending)
                {
                    pending.Append(value);
                }
            }

            /// <summary>
            /// Returns all text since the last call and empties the buffer in one locked step, so
            /// each piece of text is handed out once. It returns an empty string when nothing is
            /// pending.
            /// </summary>
            public string Take()
            {
                lock (pending)
                {
                    string text = pending.ToString();
                    pending.Clear();
                    return text;
                }
            }
        }

        private readonly LogWriter logWriter = new LogWriter();
        /// <summary>
        /// Starts true so the first tick fills the list before any history event arrives.
        /// </summary>
        private volatile bool historyChanged = true;
        /// <summary>
        /// Holds the latest queue text. The tick assigns it to the box only when it differs,
        /// instead of rewriting unchanged text every tick.
        /// </summary>
        private volatile string queueText = "";

        private TabControl tabs;
        private TextBox logBox;
        private ListView historyList;
        private TextBox queueBox;
        private PropertyGrid radioGrid;
        private PropertyGrid cellSatGrid;
        private PropertyGrid cliGrid;
        private ComboBox pumpBox;
        private TextBox commandBox;
        private Button sendButton;
        private TextBox responseBox;
        private TextBox injectBox;
        private Button injectButton;
        private Timer refreshTimer;

        public DebugWindow()
        {
            InitializeComponent();

            Text = Application.ProductName + " diagnostics";
            DataDaemon data = Program.Data;
            // Each grid is bound once to a daemon object, and the timer refreshes whichever grid
            // is visible.
            radioGrid.SelectedObject = data.RadioInfo;
            cellSatGrid.SelectedObject = data.CellSatInfo;
            cliGrid.SelectedObject = data.CLI;
            foreach (Pump pump in Program.Pumps.Pumps)
            {
                pumpBox.Items.Add(pump);
            }
            // The list shows each pump's NameAndID, but SelectedItem is still the Pump object that
            // SendButton_Click reads.
            pumpBox.DisplayMember = "NameAndID";
            if (pumpBox.Items.Count > 0)
            {
                pumpBox.SelectedIndex = 0;
            }

            Program.LogOutputStreams.Add(logWriter);
            // These handlers only record state; no control is touched from the raising thread.
            data.OnHistoryChanged += (s, e) => historyChanged = true;
            // A null text is stored as empty, so the tick's comparison and assignment never see
            // null.
            data.OnQueueDataChanged += (s, e) => queueText = e.Text ?? "";
            data.OnReceivedExtendedCommand += Data_OnReceivedExtendedCommand;
            refreshTimer.Start();
        }

        private void Data_OnReceivedExtendedCommand(object sender, ExtendedCommandReceivedEventArgs e)
        {
            string line = string.Format("{0:HH:mm:ss} {1}: {2}\r\n", DateTime.Now, e.Pump.NameAndID, e.Result);
            // The line is formatted before marshalling, so its time is when the answer arrived,
            // not when the UI thread runs the append.
            BeginInvoke((MethodInvoker)(() => responseBox.AppendText(line)));
        }

        private void SendButton_Click(object sender, EventArgs e)
        {
            Pump pump = pumpBox.SelectedItem as Pump;
            if (pump == null)
            {
                return;
            }

            // The daemon parses the text only on its send thread, where a bad command would stop
            // it, so it is parsed here first.
            try
            {
                BC_Interop.ParseExtendedCommand(commandBox.Text);
            }
            catch (Exception ex)
            {
                responseBox.AppendText(string.Format("Invalid command '{0}': {1}\r\n", commandBox.Text, ex.Message));
                return;
            }

            // The raw text is passed on, not the parsed result; the daemon parses it again itself.
            Program.Data.RequestExtCommand(pump.ID, commandBox.Text);
            responseBox.AppendText(string.Format("{0:HH:mm:ss} to {1}: {2}\r\n", DateTime.Now, pump.NameAndID, commandBox.Text));
        }

        private void InjectButton_Click(object sender, EventArgs e)
        {
            byte[] bytes;
            // Spaces are stripped first, so "01 ff" and "01ff" give the same bytes. The echo below
            // then prints them space-separated.
            if (ByteHelper.TryFromHexString(injectBox.Text.Replace(" ", ""), out bytes))
            {
                Program.Data.DebugInjectTCPIncoming(bytes);
                responseBox.AppendText(string.Format("{0:HH:mm:ss} injected as TCP: {1}\r\n", DateTime.Now, ByteHelper.ToHexString(bytes, " ")));
            }
            else
            {
                responseBox.AppendText("Not hex bytes: " + injectBox.Text + "\r\n");
            }
        }

        private void RefreshTimer_Tick(object sender, EventArgs e)
        {
            string log = logWriter.Take();
            if (log.Length > 0)
            {
                logBox.AppendText(log);
            }

            if (queueBox.Text != queueText)
            {
                queueBox.Text = queueText;
            }

            if (historyChanged)
            {
                // The flag is cleared before the rebuild. A history event during the rebuild sets
                // it again, and the next tick rebuilds once more instead of losing the change.
                historyChanged = false;
                // The whole list is rebuilt on every change, wrapped in BeginUpdate/EndUpdate so
                // it redraws only once.
                historyList.BeginUpdate();
                historyList.Items.Clear();
                foreach (DataDaemon.HistoryItem item in Program.Data.History)
                {
                    historyList.Items.Add(new ListViewItem(new[]
                    {
                        item.Received.ToLocalTime().ToString("HH:mm:ss.fff"), item.Transport.ToString(), item.From.ToString(),
                        item.To.ToString(), item.Channel.ToString(), item.Sequence.ToString(), "0x" + item.Command.ToString("X2")
                    }));
                }
                historyList.EndUpdate();
            }

            // Only the visible tab's grid is refreshed. Controls[0] is the one control AddTab puts
            // on each page; non-grid tabs fail the pattern.
            if (tabs.SelectedTab.Controls[0] is PropertyGrid grid)
            {
                grid.Refresh();
            }
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Only a user close is cancelled. Closes for other reasons, such as the application
            // exiting, go through.
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                Hide();
            }
            base.OnFormClosing(e);
        }

        private void InitializeComponent()
        {
            tabs = new TabControl();
            logBox = new TextBox();
            historyList = new ListView();
            queueBox = new TextBox();
            radioGrid = new PropertyGrid();
            cellSatGrid = new PropertyGrid();
            cliGrid = new PropertyGrid();
            pumpBox = new ComboBox();
            commandBox = new TextBox();
            sendButton = new Button();
            responseBox = new TextBox();
            injectBox = new TextBox();
            injectButton = new Button();
            refreshTimer = new Timer();
            TableLayoutPanel commandPanel = new TableLayoutPanel();
            SuspendLayout();
            // 
            // logBox, queueBox, responseBox
            // 
            foreach (TextBox box in new[] { logBox, queueBox, responseBox })
            {
                box.Dock = DockStyle.Fill;
                box.Font = new Font(FontFamily.GenericMonospace, 9F);
                box.Multiline = true;
                box.ReadOnly = true;
                box.ScrollBars = ScrollBars.Both;
                box.WordWrap = false;
            }
            // 
            // historyList
            // 
            historyList.Columns.Add("Received", 100);
            historyList.Columns.Add("Transport", 80);
            historyList.Columns.Add("From", 50);
            historyList.Columns.Add("To", 50);
            historyList.Columns.Add("Channel", 60);
            historyList.Columns.Add("Seq", 50);
            historyList.Columns.Add("Command", 80);
            historyList.Dock = DockStyle.Fill;
            historyList.FullRowSelect = true;
            historyList.View = View.Details;
            // 
            // grids
            // 
            foreach (PropertyGrid grid in new[] { radioGrid, cellSatGrid, cliGrid })
            {
                grid.Dock = DockStyle.Fill;
                grid.HelpVisible = true;
                grid.ToolbarVisible = false;
            }
            // 
            // commandPanel
            // 
            commandPanel.ColumnCount = 3;
            commandPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 160F));
            commandPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            commandPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 110F));
            commandPanel.Controls.Add(pumpBox, 0, 0);
            commandPanel.Controls.Add(commandBox, 1, 0);
            commandPanel.Controls.Add(sendButton, 2, 0);
            commandPanel.Controls.Add(new Label { Text = "TCP bytes (hex)", Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleLeft }, 0, 1);
            commandPanel.Controls.Add(injectBox, 1, 1);
            commandPanel.Controls.Add(injectButton, 2, 1);
            commandPanel.Controls.Add(responseBox, 0, 2);
            commandPanel.SetColumnSpan(responseBox, 3);
            commandPanel.Dock = DockStyle.Fill;
            commandPanel.RowCount = 3;
            commandPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 34F));
            commandPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 34F));
            commandPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            pumpBox.Dock = DockStyle.Fill;
            pumpBox.DropDownStyle = ComboBoxStyle.DropDownList;
            pumpBox.Name = "pumpBox";
            commandBox.Dock = DockStyle.Fill;
            commandBox.Name = "commandBox";
            sendButton.Dock = DockStyle.Fill;
            sendButton.Name = "sendButton";
            sendButton.Text = "Send";
            sendButton.Click += SendButton_Click;
            injectBox.Dock = DockStyle.Fill;
            injectBox.Name = "injectBox";
            injectButton.Dock = DockStyle.Fill;
            injectButton.Name = "injectButton";
            injectButton.Text = "Inject";
            injectButton.Click += InjectButton_Click;
            responseBox.Name = "responseBox";
            // 
            // tabs
            // 
            AddTab("Log", logBox);
            AddTab("History", historyList);
            AddTab("Queue", queueBox);
            AddTab("Radio", radioGrid);
            AddTab("Cell/Sat", cellSatGrid);
            AddTab("CLI", cliGrid);
            AddTab("Commands", commandPanel);
            tabs.Dock = DockStyle.Fill;
            // 
            // refreshTimer
            // 
            refreshTimer.Interval = 500;
            refreshTimer.Tick += RefreshTimer_Tick;
            // 
            // DebugWindow
            // 
            ClientSize = new Size(900, 600);
            Controls.Add(tabs);
            Name = "DebugWindow";
            StartPosition = FormStartPosition.CenterScreen;
            ResumeLayout(false);
        }

        /// <summary>
        /// Each page gets exactly one control, which the tick's Controls[0] check depends on.
        /// </summary>
        private void AddTab(string text, Control content)
        {
            TabPage page = new TabPage(text);
            page.Controls.Add(content);
            tabs.TabPages.Add(page);
        }
    }
}
