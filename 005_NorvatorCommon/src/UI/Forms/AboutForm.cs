/*
 * Shows a themed dialog naming the program and its build, with Close and Diagnostics buttons. The
 * constructor fills the labels from the entry assembly and the application metadata, then colours
 * the buttons from the current theme. A caller shows it modally and reads DiagnosticsRequested
 * afterwards.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Norvator.Common.UI.Themes;
using Norvator.Common.Utils;

namespace Norvator.Common.UI.Forms
{
    /// <summary>
    /// Names the running program, its version, build time and source revision. Its Diagnostics
    /// button closes it with DiagnosticsRequested set, so the caller can open its debug window.
    /// </summary>
    public class AboutForm : ShadowForm
    {
        private Label titleLabel;
        private Label infoLabel;
        private FlowLayoutPanel buttonPanel;
        private Button closeButton;
        private Button diagnosticsButton;

        public bool DiagnosticsRequested { get; private set; }

        public AboutForm()
        {
            InitializeComponent();

            // Falls back to this library's assembly when there is no managed entry assembly, so
            // the build helpers always receive an assembly.
            Assembly program = Assembly.GetEntryAssembly() ?? typeof(AboutForm).Assembly;
            titleLabel.Text = Application.ProductName;
            // Anything after '+' in the product version is dropped, so "2.1.0+abc" shows as
            // "Version 2.1.0".
            infoLabel.Text = string.Format(
                "Version {0}\r\nBuilt {1} UTC\r\nSource {2}\r\n\r\n© {3}",
                Application.ProductVersion.Split('+')[0],
                AppHelper.GetBuildTime(program),
                AppHelper.GetSourceControlVersion(program),
                Application.CompanyName);

            Theme theme = ThemeCollection.CurrentTheme;
            SetDialogColors(theme, theme.DialogBorderColor, closeButton, diagnosticsButton);
        }

        private void DiagnosticsButton_Click(object sender, EventArgs e)
        {
            DiagnosticsRequested = true;
            // Setting DialogResult closes the modal form. Close returns Cancel through its own
            // DialogResult and CancelButton, which leaves DiagnosticsRequested false.
            DialogResult = DialogResult.OK;
        }

        private void InitializeComponent()
        {
            titleLabel = new Label();
            infoLabel = new Label();
            buttonPanel = new FlowLayoutPanel();
            closeButton = new Button();
            diagnosticsButton = new Button();
            buttonPanel.SuspendLayout();
            SuspendLayout();
            // 
            // titleLabel
            // 
            titleLabel.Dock = DockStyle.Top;
            titleLabel.Font = new Font("Segoe UI", 15.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
            titleLabel.Height = 56;
            titleLabel.Padding = new Padding(12, 0, 12, 0);
            titleLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // infoLabel
            // 
            infoLabel.Dock = DockStyle.Fill;
            infoLabel.Font = new Font("Segoe UI", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
            infoLabel.Padding = new Padding(16, 0, 16, 0);
            // 
            // buttonPanel
            // 
            buttonPanel.Controls.Add(closeButton);
            buttonPanel.Controls.Add(diagnosticsButton);
            buttonPanel.Dock = DockStyle.Bottom;
            buttonPanel.FlowDirection = FlowDirection.RightToLeft;
            buttonPanel.Height = 72;
            buttonPanel.Padding = new Padding(8);
            // 
            // closeButton
            // 
            closeButton.DialogResult = DialogResult.Cancel;
            closeButton.FlatStyle = FlatStyle.Flat;
            closeButton.Font = new Font("Segoe UI", 12F, FontStyle.Bold, GraphicsUnit.Point, 0);
            closeButton.Name = "closeButton";
            closeButton.Size = new Size(130, 48);
            closeButton.Text = "Close";
            // 
            // diagnosticsButton
            // 
            diagnosticsButton.FlatStyle = FlatStyle.Flat;
            diagnosticsButton.Font = new Font("Segoe UI", 12F, FontStyle.Bold, GraphicsUnit.Point, 0);
            diagnosticsButton.Name = "diagnosticsButton";
            diagnosticsButton.Size = new Size(160, 48);
            diagnosticsButton.Text = "Diagnostics";
            diagnosticsButton.Click += DiagnosticsButton_Click;
            // 
            // AboutForm
            // 
            CancelButton = closeButton;
            ClientSize = new Size(520, 300);
            Controls.Add(infoLabel);
            Controls.Add(buttonPanel);
            Controls.Add(titleLabel);
            Name = "AboutForm";
            Padding = new Padding(2);
            StartPosition = FormStartPosition.CenterScreen;
            buttonPanel.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
