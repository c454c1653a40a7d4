/*
 * A modal choice between sending idle or stop to every pump at once. The caller reads Result only
 * when ShowDialog returns OK. The constructor applies the current theme to the dialog and paints
 * the stop button with the theme's error colours, so it stands apart from the idle button.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Norvator.Common.UI.Forms;
using Norvator.Common.UI.Themes;
using Norvator.Common.Utils;

namespace Norvator.BC2gui.UI.Dialogs
{
    /// <summary>
    /// Asks which command goes to every pump at once. IDLE ALL and STOP ALL close the dialog with
    /// OK and set Result; Cancel closes it with Cancel.
    /// </summary>
    public class CommandAllDialog : ShadowForm
    {
        public enum CommandAllResult
        {
            Idle,
            Stop
        }

        private Label titleLabel;
        private Label messageLabel;
        private FlowLayoutPanel buttonPanel;
        private Button idleButton;
        private Button stopButton;
        private Button cancelButton;

        /// <summary>
        /// Keeps its default, Idle, when the dialog is cancelled, so it is only meaningful after an
        /// OK result.
        /// </summary>
        public CommandAllResult Result { get; private set; }

        public CommandAllDialog()
        {
            InitializeComponent();

            Theme theme = ThemeCollection.CurrentTheme;
            SetDialogColors(theme, theme.DialogBorderColor, idleButton, cancelButton);
            // Stop takes the theme's error colours, which replace whatever SetDialogColors would
            // give it, because it is not in the list passed above.
            stopButton.ForeColor = theme.Messages[ErrorLevel.Error].ForeColor;
            stopButton.BackColor = theme.Messages[ErrorLevel.Error].BackColor;
        }

        private void IdleButton_Click(object sender, EventArgs e)
        {
            Result = CommandAllResult.Idle;
            // Setting DialogResult on a modal form closes it and becomes the ShowDialog return
            // value.
            DialogResult = DialogResult.OK;
        }

        private void StopButton_Click(object sender, EventArgs e)
        {
            Result = CommandAllResult.Stop;
            DialogResult = DialogResult.OK;
        }

        private void InitializeComponent()
        {
            titleLabel = new Label();
            messageLabel = new Label();
            buttonPanel = new FlowLayoutPanel();
            idleButton = new Button();
            stopButton = new Button();
            cancelButton = new Button();
            buttonPanel.SuspendLayout();
            SuspendLayout();
            // 
            // titleLabel
            // 
            titleLabel.Dock = DockStyle.Top;
            titleLabel.Font = new Font("Segoe UI", 15.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
            titleLabel.Height = 56;
            titleLabel.Padding = new Padding(12, 0, 12, 0);
            titleLabel.Text = "COMMAND ALL";
            titleLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // messageLabel
            // 
            messageLabel.Dock = DockStyle.Fill;
            messageLabel.Font = new Font("Segoe UI", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
            messageLabel.Padding = new Padding(16, 0, 16, 0);
            messageLabel.Text = "Send one command to every pump.";
            messageLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // buttonPanel
            // 
            buttonPanel.Controls.Add(cancelButton);
            buttonPanel.Controls.Add(stopButton);
            buttonPanel.Controls.Add(idleButton);
            buttonPanel.Dock = DockStyle.Bottom;
            buttonPanel.FlowDirection = FlowDirection.RightToLeft;
            buttonPanel.Height = 88;
            buttonPanel.Padding = new Padding(8);
            // 
            // idleButton
            // 
            idleButton.FlatStyle = FlatStyle.Flat;
            idleButton.Font = new Font("Segoe UI", 14.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            idleButton.Name = "idleButton";
            idleButton.Size = new Size(170, 64);
            idleButton.Text = "IDLE ALL";
            idleButton.Click += IdleButton_Click;
            // 
            // stopButton
            // 
            stopButton.FlatStyle = FlatStyle.Flat;
            stopButton.Font = new Font("Segoe UI", 14.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            stopButton.Name = "stopButton";
            stopButton.Size = new Size(170, 64);
            stopButton.Text = "STOP ALL";
            stopButton.Click += StopButton_Click;
            // 
            // cancelButton
            // 
            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.FlatStyle = FlatStyle.Flat;
            cancelButton.Font = new Font("Segoe UI", 14.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            cancelButton.Name = "cancelButton";
            cancelButton.Size = new Size(140, 64);
            cancelButton.Text = "Cancel";
            // 
            // CommandAllDialog
            // 
            CancelButton = cancelButton;
            ClientSize = new Size(560, 240);
            Controls.Add(messageLabel);
            Controls.Add(buttonPanel);
            Controls.Add(titleLabel);
            Name = "CommandAllDialog";
            Padding = new Padding(2);
            StartPosition = FormStartPosition.CenterScreen;
            buttonPanel.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
