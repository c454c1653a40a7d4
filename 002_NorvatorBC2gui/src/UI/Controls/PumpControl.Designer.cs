using System.Windows.Forms;

namespace Norvator.BC2gui.UI.Controls
{
    partial class PumpControl : BaseControl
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
            this.pumpLabelName = new System.Windows.Forms.Label();
            this.flowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.statusbar = new System.Windows.Forms.FlowLayoutPanel();
            this.internetIcon = new Norvator.Common.UI.Controls.PumpConnectionIcon();
            this.satIcon = new Norvator.Common.UI.Controls.PumpConnectionIcon();
            this.cellIcon = new Norvator.Common.UI.Controls.PumpConnectionIcon();
            this.radioIcon = new Norvator.Common.UI.Controls.PumpConnectionIcon();
            this.statusbar.SuspendLayout();
            this.SuspendLayout();
            // 
            // pumpLabelName
            // 
            this.pumpLabelName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pumpLabelName.AutoEllipsis = true;
            this.pumpLabelName.BackColor = System.Drawing.Color.Transparent;
            this.pumpLabelName.Font = new System.Drawing.Font("Segoe UI", 12F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Bold))), System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.pumpLabelName.Location = new System.Drawing.Point(0, 0);
            this.pumpLabelName.Margin = new System.Windows.Forms.Padding(0);
            this.pumpLabelName.Name = "pumpLabelName";
            this.pumpLabelName.Padding = new System.Windows.Forms.Padding(5, 5, 0, 5);
            this.pumpLabelName.Size = new System.Drawing.Size(255, 33);
            this.pumpLabelName.TabIndex = 0;
            this.pumpLabelName.Text = "<PumpName>";
            this.pumpLabelName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // flowLayoutPanel
            // 
            this.flowLayoutPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.flowLayoutPanel.BackColor = System.Drawing.Color.Transparent;
            this.flowLayoutPanel.Location = new System.Drawing.Point(0, 36);
            this.flowLayoutPanel.Name = "flowLayoutPanel";
            this.flowLayoutPanel.Size = new System.Drawing.Size(360, 189);
            this.flowLayoutPanel.TabIndex = 1;
            // 
            // statusbar
            // 
            this.statusbar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.statusbar.Controls.Add(this.internetIcon);
            this.statusbar.Controls.Add(this.satIcon);
            this.statusbar.Controls.Add(this.cellIcon);
            this.statusbar.Controls.Add(this.radioIcon);
            this.statusbar.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.statusbar.Location = new System.Drawing.Point(258, 9);
            this.statusbar.Name = "statusbar";
            this.statusbar.Size = new System.Drawing.Size(91, 24);
            this.statusbar.TabIndex = 2;
            // 
            // internetIcon
            // 
            this.internetIcon.DrawBehaviour = Norvator.Common.UI.Controls.PumpConnectionIcon.IconDrawBehaviour.GreenPresentRedMissing;
            this.internetIcon.IconMode = Norvator.Common.UI.Controls.PumpConnectionIcon.IconType.Internet;
            this.internetIcon.Location = new System.Drawing.Point(79, 0);
            this.internetIcon.Margin = new System.Windows.Forms.Padding(1, 0, 0, 0);
            this.internetIcon.Name = "internetIcon";
            this.internetIcon.Pump = null;
            this.internetIcon.Size = new System.Drawing.Size(12, 12);
            this.internetIcon.TabIndex = 4;
            this.internetIcon.Visible = false;
            // 
            // satIcon
            // 
            this.satIcon.DrawBehaviour = Norvator.Common.UI.Controls.PumpConnectionIcon.IconDrawBehaviour.GreenPresentRedMissing;
            this.satIcon.IconMode = Norvator.Common.UI.Controls.PumpConnectionIcon.IconType.Satellite;
            this.satIcon.Location = new System.Drawing.Point(65, 0);
            this.satIcon.Margin = new System.Windows.Forms.Padding(1, 0, 1, 0);
            this.satIcon.Name = "satIcon";
            this.satIcon.Pump = null;
            this.satIcon.Size = new System.Drawing.Size(12, 12);
            this.satIcon.TabIndex = 2;
            this.satIcon.Visible = false;
            // 
            // cellIcon
            // 
            this.cellIcon.DrawBehaviour = Norvator.Common.UI.Controls.PumpConnectionIcon.IconDrawBehaviour.GreenPresentRedMissing;
            this.cellIcon.IconMode = Norvator.Common.UI.Controls.PumpConnectionIcon.IconType.Cellular;
            this.cellIcon.Location = new System.Drawing.Point(51, 0);
            this.cellIcon.Margin = new System.Windows.Forms.Padding(1, 0, 1, 0);
            this.cellIcon.Name = "cellIcon";
            this.cellIcon.Pump = null;
            this.cellIcon.Size = new System.Drawing.Size(12, 12);
            this.cellIcon.TabIndex = 1;
            this.cellIcon.Visible = false;
            // 
            // radioIcon
            // 
            this.radioIcon.DrawBehaviour = Norvator.Common.UI.Controls.PumpConnectionIcon.IconDrawBehaviour.GreenPresentRedMissing;
            this.radioIcon.IconMode = Norvator.Common.UI.Controls.PumpConnectionIcon.IconType.Radio;
            this.radioIcon.Location = new System.Drawing.Point(37, 0);
            this.radioIcon.Margin = new System.Windows.Forms.Padding(1, 0, 1, 0);
            this.radioIcon.Name = "radioIcon";
            this.radioIcon.Pump = null;
            this.radioIcon.Size = new System.Drawing.Size(12, 12);
            this.radioIcon.TabIndex = 0;
            this.radioIcon.Visible = false;
            // 
            // PumpControl
            // 
            this.Controls.Add(this.statusbar);
            this.Controls.Add(this.flowLayoutPanel);
            this.Controls.Add(this.pumpLabelName);
            this.Margin = new System.Windows.Forms.Padding(0, 0, 0, 12);
            this.Name = "PumpControl";
            this.Size = new System.Drawing.Size(360, 225);
            this.statusbar.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private Label pumpLabelName;
        private FlowLayoutPanel flowLayoutPanel;
        private FlowLayoutPanel statusbar;
        private Common.UI.Controls.PumpConnectionIcon radioIcon;
        private Common.UI.Controls.PumpConnectionIcon cellIcon;
        private Common.UI.Controls.PumpConnectionIcon satIcon;
        private Common.UI.Controls.PumpConnectionIcon internetIcon;
    }
}
