namespace Norvator.Common.UI.Controls {
	partial class ExtendedOutputControl {
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this.panel = new System.Windows.Forms.Panel();
			this.valveButton = new Norvator.Common.UI.Controls.MeterButton();
			this.tableLayoutPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// tableLayoutPanel
			// 
			this.tableLayoutPanel.ColumnCount = 1;
			this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel.Controls.Add(this.valveButton, 0, 0);
			this.tableLayoutPanel.Controls.Add(this.panel, 0, 1);
			this.tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
			this.tableLayoutPanel.Name = "tableLayoutPanel";
			this.tableLayoutPanel.RowCount = 2;
			this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 50F));
			this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel.Size = new System.Drawing.Size(297, 98);
			this.tableLayoutPanel.TabIndex = 1;
			// 
			// panel
			// 
			this.panel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel.Location = new System.Drawing.Point(0, 50);
			this.panel.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);
			this.panel.Name = "panel";
			this.panel.Size = new System.Drawing.Size(297, 48);
			this.panel.TabIndex = 3;
			// 
			// valveButton
			// 
			this.valveButton.BorderW = 2;
			this.valveButton.DisplayColor = null;
			this.valveButton.Dock = System.Windows.Forms.DockStyle.Fill;
			this.valveButton.Font = new System.Drawing.Font("Segoe UI", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.valveButton.IsMeter = true;
			this.valveButton.Location = new System.Drawing.Point(3, 0);
			this.valveButton.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
			this.valveButton.Maximum = 0D;
			this.valveButton.Minimum = 0D;
			this.valveButton.Name = "valveButton";
			this.valveButton.Size = new System.Drawing.Size(291, 50);
			this.valveButton.TabIndex = 2;
			this.valveButton.Text = "<valve name>";
			this.valveButton.Value = 0D;
			this.valveButton.Click += new System.EventHandler(this.valveButton_Click);
			// 
			// ExtendedOutputControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.tableLayoutPanel);
			this.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);
			this.MinimumSize = new System.Drawing.Size(297, 98);
			this.Name = "ExtendedOutputControl";
			this.Size = new System.Drawing.Size(297, 98);
			this.tableLayoutPanel.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel;
		private MeterButton valveButton;
		private System.Windows.Forms.Panel panel;
	}
}
