/*
 * Builds a modal question or notice whose title band takes the current theme's warning or error
 * colours. The constructor runs InitializeComponent first, then overwrites the texts and colours.
 * A Notify hides No and makes Yes, relabelled OK, the Escape button, so Escape then closes with OK
 * rather than Cancel.
 */
using System.Drawing;
using System.Windows.Forms;
using Norvator.Common.UI.Themes;
using Norvator.Common.Utils;

namespace Norvator.Common.UI.Forms
{
    /// <summary>
    /// Modal question or notice with a severity-coloured title. ShowDialog returns OK only from the
    /// affirmative button (Yes, or OK for a notice); No and Escape give Cancel.
    /// </summary>
    public class SecureConfirmForm : ShadowForm
    {
        /// <summary>
        /// Callers name the two kinds differently, so the other names alias them.
        /// </summary>
        public enum Type
        {
            Confirm,
            Notify,
            /// <summary>
            /// An alias has the same underlying value as the member it names, so a check such as
            /// type == Type.Notify also matches OK and OKONLY.
            /// </summary>
            YESNO = Confirm,
            Inline = Confirm,
            OKONLY = Notify,
            OK = Notify,
        }

        public enum Severity
        {
            Warning,
            High,
            WARN = Warning,
            ERROR = High,
        }

        private Label titleLabel;
        private Label messageLabel;
        private FlowLayoutPanel buttonPanel;
        private Button yesButton;
        private Button noButton;

        public SecureConfirmForm(string title, string message, Type type, Severity severity)
        {
            InitializeComponent();

            Text = title;
            titleLabel.Text = title;
            messageLabel.Text = message;

            // The button panel flows right to left, so the one button left stays at the right
            // edge.
            if (type == Type.Notify)
            {
                yesButton.Text = "OK";
                noButton.Visible = false;
                CancelButton = yesButton;
            }

            var theme = ThemeCollection.CurrentTheme;
            // Only High, or its alias ERROR, takes the Error colours; every other severity takes
            // the Warning entry.
            var colors = theme.Messages[severity == Severity.High ? ErrorLevel.Error : ErrorLevel.Warning];
            titleLabel.ForeColor = colors.ForeColor;
            titleLabel.BackColor = colors.BackColor;
            SetDialogColors(theme, colors.BackColor, yesButton, noButton);
        }

        private void InitializeComponent()
        {
            titleLabel = new Label();
            messageLabel = new Label();
            buttonPanel = new FlowLayoutPanel();
            yesButton = new Button();
            noButton = new Button();
            buttonPanel.SuspendLayout();
            SuspendLayout();
            // 
            // titleLabel
            // 
            titleLabel.Dock = DockStyle.Top;
            titleLabel.Font = new Font("Segoe UI", 14.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            titleLabel.Height = 48;
            titleLabel.Padding = new Padding(12, 0, 12, 0);
            titleLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // messageLabel
            // 
            messageLabel.Dock = DockStyle.Fill;
            messageLabel.Font = new Font("Segoe UI", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
            messageLabel.Padding = new Padding(16);
            messageLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // buttonPanel
            // 
            buttonPanel.Controls.Add(noButton);
            buttonPanel.Controls.Add(yesButton);
            buttonPanel.Dock = DockStyle.Bottom;
            buttonPanel.FlowDirection = FlowDirection.RightToLeft;
            buttonPanel.Height = 72;
            buttonPanel.Padding = new Padding(8);
            // 
            // yesButton
            // 
            yesButton.DialogResult = DialogResult.OK;
            yesButton.FlatStyle = FlatStyle.Flat;
            yesButton.Font = new Font("Segoe UI", 12F, FontStyle.Bold, GraphicsUnit.Point, 0);
            yesButton.Size = new Size(130, 48);
            yesButton.Text = "Yes";
            // 
            // noButton
            // 
            noButton.DialogResult = DialogResult.Cancel;
            noButton.FlatStyle = FlatStyle.Flat;
            noButton.Font = new Font("Segoe UI", 12F, FontStyle.Bold, GraphicsUnit.Point, 0);
            noButton.Size = new Size(130, 48);
            noButton.Text = "No";
            // 
            // SecureConfirmForm
            // 
            CancelButton = noButton;
            ClientSize = new Size(560, 300);
            Controls.Add(messageLabel);
            Controls.Add(buttonPanel);
            Controls.Add(titleLabel);
            Padding = new Padding(2);
            Name = "SecureConfirmForm";
            buttonPanel.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
