/*
 * A one-button notice in the theme's info colours that asks the user to run the tablet on battery
 * once a month. OK is both the accept and the cancel button, so Enter, Escape and a click all
 * close it with the same result.
 */
using System.Drawing;
using System.Windows.Forms;
using Norvator.Common.UI.Forms;
using Norvator.Common.UI.Themes;
using Norvator.Common.Utils;

namespace Norvator.BC2gui.UI.Dialogs
{
    /// <summary>
    /// The monthly reminder to look after the tablet's battery. The caller decides when it is due.
    /// </summary>
    public class MaintenanceReminderForm : ShadowForm
    {
        private Label titleLabel;
        private Label messageLabel;
        private FlowLayoutPanel buttonPanel;
        private Button okButton;

        public MaintenanceReminderForm()
        {
            InitializeComponent();

            Theme theme = ThemeCollection.CurrentTheme;
            titleLabel.ForeColor = theme.Messages[ErrorLevel.Info].ForeColor;
            titleLabel.BackColor = theme.Messages[ErrorLevel.Info].BackColor;
            // The info back colour serves as the border colour, so the border matches the title
            // bar.
            SetDialogColors(theme, theme.Messages[ErrorLevel.Info].BackColor, okButton);
        }

        private void InitializeComponent()
        {
            titleLabel = new Label();
            messageLabel = new Label();
            buttonPanel = new FlowLayoutPanel();
            okButton = new Button();
            buttonPanel.SuspendLayout();
            SuspendLayout();
            // 
            // titleLabel
            // 
            titleLabel.Dock = DockStyle.Top;
            titleLabel.Font = new Font("Segoe UI", 14.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            titleLabel.Height = 48;
            titleLabel.Padding = new Padding(12, 0, 12, 0);
            titleLabel.Text = "Monthly battery maintenance";
            titleLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // messageLabel
            // 
            messageLabel.Dock = DockStyle.Fill;
            messageLabel.Font = new Font("Segoe UI", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
            messageLabel.Padding = new Padding(16);
            messageLabel.Text =
                "A tablet that always runs on external power loses battery capacity.\r\n\r\n" +
                "Once a month, unplug it and let it run on battery until the charge is low, then " +
                "charge it fully again.";
            // 
            // buttonPanel
            // 
            buttonPanel.Controls.Add(okButton);
            buttonPanel.Dock = DockStyle.Bottom;
            buttonPanel.FlowDirection = FlowDirection.RightToLeft;
            buttonPanel.Height = 72;
            buttonPanel.Padding = new Padding(8);
            // 
            // okButton
            // 
            okButton.DialogResult = DialogResult.OK;
            okButton.FlatStyle = FlatStyle.Flat;
            okButton.Font = new Font("Segoe UI", 12F, FontStyle.Bold, GraphicsUnit.Point, 0);
            okButton.Size = new Size(130, 48);
            okButton.Text = "OK";
            // 
            // MaintenanceReminderForm
            // 
            AcceptButton = okButton;
            CancelButton = okButton;
            ClientSize = new Size(560, 300);
            Controls.Add(messageLabel);
            Controls.Add(buttonPanel);
            Controls.Add(titleLabel);
            Name = "MaintenanceReminderForm";
            Padding = new Padding(2);
            StartPosition = FormStartPosition.CenterScreen;
            buttonPanel.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
