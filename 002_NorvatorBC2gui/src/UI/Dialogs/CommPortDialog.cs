/*
 * Lets the user choose the serial ports for the radio, the cell/sat module and the CLI link, and
 * tries to open them. The constructor fills each row's editable combo box with the ports the
 * system lists and with the name the DataDaemon currently holds. It hides the rows whose transport
 * the PumpCollection has switched off. Connect writes the typed names back into the DataDaemon,
 * asks it to open each visible port, and shows each result in that row's status label. The dialog
 * closes with OK only when every visible port opened.
 */
using System;
using System.Drawing;
using System.IO.Ports;
using System.Windows.Forms;
using Norvator.Common.Comm;
using Norvator.Common.Data;
using Norvator.Common.UI.Forms;

namespace Norvator.BC2gui.UI.Dialogs
{
    /// <summary>
    /// Picks the serial ports of the radio, the cell/sat module and the serial (CLI) link, for the
    /// transports the configuration enables, and reopens them. Connect closes with OK only when
    /// every enabled port is open; otherwise each failing port shows why and the dialog stays.
    /// The chosen names stay in the DataDaemon, where the caller reads them to save them.
    /// </summary>
    public class CommPortDialog : ShadowForm
    {
        /// <summary>
        /// Shared with the caller. Connect writes the chosen names into it before trying to open
        /// them, so a failed attempt followed by Cancel still leaves the new names here.
        /// </summary>
        private DataDaemon data;

        private Label titleLabel;
        private TableLayoutPanel portPanel;
        private Label radioLabel;
        private ComboBox radioBox;
        private Label radioStatus;
        private Label cellSatLabel;
        private ComboBox cellSatBox;
        private Label cellSatStatus;
        private Label serialLabel;
        private ComboBox serialBox;
        private Label serialStatus;
        private FlowLayoutPanel buttonPanel;
        private Button connectButton;
        private Button cancelButton;

        public CommPortDialog(DataDaemon data, PumpCollection pumps, Color border, Color back, Color fore)
        {
            InitializeComponent();
            this.data = data;

            // All three boxes share one snapshot of the system port list. A port that appears
            // later shows up only if it is typed in.
            string[] ports = SerialPort.GetPortNames();
            SetupRow(radioLabel, radioBox, radioStatus, pumps.RadioEnabled, data.RadioCommPort, ports);
            SetupRow(cellSatLabel, cellSatBox, cellSatStatus, pumps.CellSatEnabled, data.CellSatCommPort, ports);
            SetupRow(serialLabel, serialBox, serialStatus, pumps.SerialEnabled, data.CLIPort, ports);

            // The colours come from the caller as arguments. The Connect and Cancel buttons get
            // the same back and fore colours as the dialog.
            BorderColor = border;
            BackColor = back;
            ForeColor = fore;
            connectButton.BackColor = cancelButton.BackColor = back;
            connectButton.ForeColor = cancelButton.ForeColor = fore;
        }

        /// <summary>
        /// A row whose transport is off is hidden, and its auto-sized row collapses. The box is
        /// editable, so a port that the system does not list (such as a pseudo-terminal) can be
        /// typed in.
        /// </summary>
        private static void SetupRow(Label label, ComboBox box, Label status, bool enabled, string current, string[] ports)
        {
            // ConnectButton_Click checks box.Visible to decide whether to handle a row, so hiding
            // the box here is what leaves a disabled transport alone.
            label.Visible = box.Visible = status.Visible = enabled;
            box.Items.AddRange(ports);
            // A null stored name becomes an empty box. If the user leaves it empty, Connect tries
            // to open an empty port name.
            box.Text = current ?? "";
        }

        private void ConnectButton_Click(object sender, EventArgs e)
        {
            // The flags are combined with &= rather than by returning early, so every visible row
            // is tried and gets a status even after an earlier row fails.
            bool allOpen = true;
            string message;

            if (radioBox.Visible)
            {
                // The message is reset for each row, so a row never shows text left over from the
                // row before it.
                message = "";
                // An unchanged name leaves the current radio port untouched before the open
                // attempt. A new name first closes the old port, so the handle for the previous
                // port is not kept.
                if (data.RadioCommPort != radioBox.Text)
                {
                    data.Radio.Close();
                    data.RadioCommPort = radioBox.Text;
                }
                allOpen &= ShowResult(radioStatus, data.TryOpenRadio(ref message), message);
            }

            if (cellSatBox.Visible)
            {
                message = "";
                // Works the same way as the radio row: the old port is closed only when the name
                // changed.
                if (data.CellSatCommPort != cellSatBox.Text)
                {
                    data.CellSat.Close();
                    data.CellSatCommPort = cellSatBox.Text;
                }
                allOpen &= ShowResult(cellSatStatus, data.TryOpenCellSat(ref message), message);
            }

            if (serialBox.Visible)
            {
                // The CLI module itself closes its old port when the name changes.
                message = "";
                data.CLIPort = serialBox.Text;
                allOpen &= ShowResult(serialStatus, data.TryOpenCLI(ref message), message);
            }

            // On any failure DialogResult stays unset. The modal form then stays open with the
            // per-row messages until the user corrects a port or cancels.
            if (allOpen)
            {
                DialogResult = DialogResult.OK;
            }
        }

        private static bool ShowResult(Label status, bool open, string message)
        {
            // A failed open with an empty message shows "Not open". A failed open with a message
            // shows that message instead.
            status.Text = open ? "Open" : (string.IsNullOrEmpty(message) ? "Not open" : message);
            return open;
        }

        /// <summary>
        /// Builds a title, a three-column table (label 130 px, box 220 px, status taking the rest)
        /// with one auto-sized row per transport, and a right-to-left button strip where Cancel
        /// comes first and so sits on the far right.
        /// </summary>
        private void InitializeComponent()
        {
            titleLabel = new Label();
            portPanel = new TableLayoutPanel();
            radioLabel = new Label();
            radioBox = new ComboBox();
            radioStatus = new Label();
            cellSatLabel = new Label();
            cellSatBox = new ComboBox();
            cellSatStatus = new Label();
            serialLabel = new Label();
            serialBox = new ComboBox();
            serialStatus = new Label();
            buttonPanel = new FlowLayoutPanel();
            connectButton = new Button();
            cancelButton = new Button();
            portPanel.SuspendLayout();
            buttonPanel.SuspendLayout();
            SuspendLayout();
            // 
            // titleLabel
            // 
            titleLabel.Dock = DockStyle.Top;
            titleLabel.Font = new Font("Segoe UI", 15.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
            titleLabel.Height = 56;
            titleLabel.Padding = new Padding(12, 0, 12, 0);
            titleLabel.Text = "Connection ports";
            titleLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // portPanel
            // 
            portPanel.ColumnCount = 3;
            portPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 130F));
            portPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 220F));
            portPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            portPanel.Controls.Add(radioLabel, 0, 0);
            portPanel.Controls.Add(radioBox, 1, 0);
            portPanel.Controls.Add(radioStatus, 2, 0);
            portPanel.Controls.Add(cellSatLabel, 0, 1);
            portPanel.Controls.Add(cellSatBox, 1, 1);
            portPanel.Controls.Add(cellSatStatus, 2, 1);
            portPanel.Controls.Add(serialLabel, 0, 2);
            portPanel.Controls.Add(serialBox, 1, 2);
            portPanel.Controls.Add(serialStatus, 2, 2);
            portPanel.Dock = DockStyle.Fill;
            portPanel.Padding = new Padding(12, 8, 12, 0);
            portPanel.RowCount = 3;
            portPanel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            portPanel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            portPanel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            // 
            // rows
            // 
            SetupLabel(radioLabel, "Radio");
            SetupBox(radioBox, "radioBox");
            SetupStatus(radioStatus, "radioStatus");
            SetupLabel(cellSatLabel, "Cell/Sat");
            SetupBox(cellSatBox, "cellSatBox");
            SetupStatus(cellSatStatus, "cellSatStatus");
            SetupLabel(serialLabel, "Serial");
            SetupBox(serialBox, "serialBox");
            SetupStatus(serialStatus, "serialStatus");
            // 
            // buttonPanel
            // 
            buttonPanel.Controls.Add(cancelButton);
            buttonPanel.Controls.Add(connectButton);
            buttonPanel.Dock = DockStyle.Bottom;
            buttonPanel.FlowDirection = FlowDirection.RightToLeft;
            buttonPanel.Height = 72;
            buttonPanel.Padding = new Padding(8);
            // 
            // connectButton
            // 
            connectButton.FlatStyle = FlatStyle.Flat;
            connectButton.Font = new Font("Segoe UI", 12F, FontStyle.Bold, GraphicsUnit.Point, 0);
            connectButton.Name = "connectButton";
            connectButton.Size = new Size(150, 48);
            connectButton.Text = "Connect";
            connectButton.Click += ConnectButton_Click;
            // 
            // cancelButton
            // 
            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.FlatStyle = FlatStyle.Flat;
            cancelButton.Font = new Font("Segoe UI", 12F, FontStyle.Bold, GraphicsUnit.Point, 0);
            cancelButton.Name = "cancelButton";
            cancelButton.Size = new Size(130, 48);
            cancelButton.Text = "Cancel";
            // 
            // CommPortDialog
            // 
            AcceptButton = connectButton;
            CancelButton = cancelButton;
            ClientSize = new Size(640, 320);
            Controls.Add(portPanel);
            Controls.Add(buttonPanel);
            Controls.Add(titleLabel);
            Name = "CommPortDialog";
            Padding = new Padding(2);
            StartPosition = FormStartPosition.CenterScreen;
            portPanel.ResumeLayout(false);
            buttonPanel.ResumeLayout(false);
            ResumeLayout(false);
        }

        private static void SetupLabel(Label label, string text)
        {
            label.Dock = DockStyle.Fill;
            label.Font = new Font("Segoe UI", 12F, FontStyle.Bold, GraphicsUnit.Point, 0);
            label.Size = new Size(120, 56);
            label.Text = text;
            label.TextAlign = ContentAlignment.MiddleLeft;
        }

        private static void SetupBox(ComboBox box, string name)
        {
            // Anchoring left and right makes the box stretch across its 220 px column instead of
            // keeping its default width.
            box.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            box.Font = new Font("Segoe UI", 14.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            box.Height = 34;
            box.Name = name;
        }

        private static void SetupStatus(Label status, string name)
        {
            status.Dock = DockStyle.Fill;
            status.Font = new Font("Segoe UI", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            status.Name = name;
            status.TextAlign = ContentAlignment.MiddleLeft;
        }
    }
}
