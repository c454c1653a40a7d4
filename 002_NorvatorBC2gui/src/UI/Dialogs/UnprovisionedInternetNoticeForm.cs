/*
 * Warns that the internet link is not provisioned and shows the device fingerprint and unit ID to
 * hand to support. The constructor builds the message from DeviceInfo and the DataDaemon. The
 * title and border take the theme's warning colours. The caller can tell the two buttons apart
 * only by DialogResult: Abort for the configure button, and Cancel for Continue or Escape.
 */
using System.Drawing;
using System.Windows.Forms;
using Norvator.Common.Comm;
using Norvator.Common.UI.Forms;
using Norvator.Common.UI.Themes;
using Norvator.Common.Utils;

namespace Norvator.BC2gui.UI.Dialogs
{
    /// <summary>
    /// Tells the user that the internet gateway does not know this tablet yet, with the device ID
    /// to give to support. "Exit & Configure" closes it with Abort, so the caller can switch to the
    /// configurator; "Continue" closes it with Cancel.
    /// </summary>
    public class UnprovisionedInternetNoticeForm : ShadowForm
    {
        private Label titleLabel;
        private Label messageLabel;
        private FlowLayoutPanel buttonPanel;
        private Button configButton;
        private Button continueButton;

        public UnprovisionedInternetNoticeForm(DataDaemon data)
        {
            InitializeComponent();

            // {0} is filled with the formatted fingerprint and {1} with the unit ID from the
            // DataDaemon.
            messageLabel.Text = string.Format(
                "This tablet is not yet provisioned for internet communication, so pumps cannot be reached over the internet.\r\n\r\n" +
                "Give this device ID to the support team:\r\n{0}\r\n(unit ID {1})\r\n\r\n" +
                "Internet communication starts by itself once the device is provisioned.",
                DeviceInfo.FingerPrintFormatted(), data.UnitID);

            Theme theme = ThemeCollection.CurrentTheme;
            titleLabel.ForeColor = theme.Messages[ErrorLevel.Warning].ForeColor;
            titleLabel.BackColor = theme.Messages[ErrorLevel.Warning].BackColor;
            // The warning back colour serves as the border, so the border matches the title bar.
            SetDialogColors(theme, theme.Messages[ErrorLevel.Warning].BackColor, configButton, continueButton);
        }

        private void InitializeComponent()
        {
            titleLabel = new Label();
            messageLabel = new Label();
            buttonPanel = new FlowLayoutPanel();
            configButton = new Button();
            continueButton = new Button();
            buttonPanel.SuspendLayout();
            SuspendLayout();
            // 
            // titleLabel
            // 
            titleLabel.Dock = DockStyle.Top;
            titleLabel.Font = new Font("Segoe UI", 14.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            titleLabel.Height = 48;
            titleLabel.Padding = new Padding(12, 0, 12, 0);
            titleLabel.Text = "Internet not provisioned";
            titleLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // messageLabel
            // 
            messageLabel.Dock = DockStyle.Fill;
            messageLabel.Font = new Font("Segoe UI", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
            messageLabel.Padding = new Padding(16);
            // 
            // buttonPanel
            // 
            buttonPanel.Controls.Add(continueButton);
            buttonPanel.Controls.Add(configButton);
            buttonPanel.Dock = DockStyle.Bottom;
            buttonPanel.FlowDirection = FlowDirection.RightToLeft;
            buttonPanel.Height = 72;
            buttonPanel.Padding = new Padding(8);
            // 
            // configButton
            // 
            configButton.DialogResult = DialogResult.Abort;
            configButton.FlatStyle = FlatStyle.Flat;
            configButton.Font = new Font("Segoe UI", 12F, FontStyle.Bold, GraphicsUnit.Point, 0);
            configButton.Name = "configButton";
            configButton.Size = new Size(200, 48);
            configButton.Text = "Exit && Configure";
            // 
            // continueButton
            // 
            continueButton.DialogResult = DialogResult.Cancel;
            continueButton.FlatStyle = FlatStyle.Flat;
            continueButton.Font = new Font("Segoe UI", 12F, FontStyle.Bold, GraphicsUnit.Point, 0);
            continueButton.Name = "continueButton";
            continueButton.Size = new Size(160, 48);
            continueButton.Text = "Continue";
            // 
            // UnprovisionedInternetNoticeForm
            // 
            CancelButton = continueButton;
            ClientSize = new Size(600, 380);
            Controls.Add(messageLabel);
            Controls.Add(buttonPanel);
            Controls.Add(titleLabel);
            Name = "UnprovisionedInternetNoticeForm";
            Padding = new Padding(2);
            StartPosition = FormStartPosition.CenterScreen;
            buttonPanel.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
