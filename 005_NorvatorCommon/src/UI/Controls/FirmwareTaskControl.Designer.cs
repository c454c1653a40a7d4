using System.Drawing;
using System.Windows.Forms;

namespace Norvator.Common.UI.Controls
{
    partial class FirmwareTaskControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.progressBar = new ProgressBar();
            this.label = new Label();
            this.enabledCheck = new SliderCheckBox();
            this.SuspendLayout();
            // 
            // progressBar
            // 
            this.progressBar.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
            this.progressBar.Location = new System.Drawing.Point(419, 3);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(125, 29);
            this.progressBar.Style = ProgressBarStyle.Continuous;
            this.progressBar.TabIndex = 1;
            // 
            // label
            // 
            this.label.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
            this.label.AutoEllipsis = true;
            this.label.Font = new System.Drawing.Font("Segoe UI", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.label.Location = new System.Drawing.Point(130, 3);
            this.label.Margin = new System.Windows.Forms.Padding(0);
            this.label.Name = "label";
            this.label.Size = new System.Drawing.Size(283, 29);
            this.label.TabIndex = 2;
            this.label.Text = "Write Command Strings";
            this.label.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // enabledCheck
            // 
            this.enabledCheck.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left)));
            this.enabledCheck.FalseString = "Off";
            this.enabledCheck.Font = new System.Drawing.Font("Segoe UI", 12F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(177)));
            this.enabledCheck.Location = new System.Drawing.Point(3, 3);
            this.enabledCheck.Name = "enabledCheck";
            this.enabledCheck.Size = new System.Drawing.Size(124, 29);
            this.enabledCheck.TabIndex = 0;
            this.enabledCheck.Text = "enableCheck";
            this.enabledCheck.TrueString = "On";
            this.enabledCheck.UseVisualStyleBackColor = true;
            // 
            // FirmwareTaskControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.enabledCheck);
            this.Margin = new System.Windows.Forms.Padding(3, 1, 3, 1);
            this.Name = "FirmwareTaskControl";
            this.Size = new System.Drawing.Size(547, 35);
            this.ResumeLayout(false);
        }
        #endregion

        private SliderCheckBox enabledCheck;
        private ProgressBar progressBar;
        private Label label;
    }
}
