namespace Norvator.BC2configurator.UI.Controls
{
	partial class DataPointDisplayConditionControl
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
				if (errorProvider != null)
				{
					errorProvider.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.ifLabel = new System.Windows.Forms.Label();
			this.evaluationBox = new System.Windows.Forms.ComboBox();
			this.unitLabel = new System.Windows.Forms.Label();
			this.toleranceBox = new System.Windows.Forms.TextBox();
			this.toleranceLabel = new System.Windows.Forms.Label();
			this.conditionBox = new Norvator.Common.UI.Controls.ColorComboBox();
			this.calcComboBox = new System.Windows.Forms.ComboBox();
			this.compositeCheck = new Norvator.Common.UI.Controls.SliderCheckBox();
			this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
			this.delete = new System.Windows.Forms.Button();
			this.valueBox = new System.Windows.Forms.TextBox();
			this.toleranceAndUnits = new System.Windows.Forms.Panel();
			this.constraintBox = new Norvator.Common.UI.Controls.ColorComboBox();
			this.flowLayoutPanel1.SuspendLayout();
			this.toleranceAndUnits.SuspendLayout();
			this.SuspendLayout();
			// 
			// ifLabel
			// 
			this.ifLabel.AutoSize = true;
			this.ifLabel.Font = new System.Drawing.Font("Segoe UI Semibold", 14.25F, System.Drawing.FontStyle.Bold);
			this.ifLabel.Location = new System.Drawing.Point(358, 8);
			this.ifLabel.Margin = new System.Windows.Forms.Padding(3, 8, 3, 0);
			this.ifLabel.Name = "ifLabel";
			this.ifLabel.Size = new System.Drawing.Size(28, 25);
			this.ifLabel.TabIndex = 1;
			this.ifLabel.Text = "IF";
			// 
			// evaluationBox
			// 
			this.evaluationBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.evaluationBox.Font = new System.Drawing.Font("Segoe UI Semibold", 14.25F, System.Drawing.FontStyle.Bold);
			this.evaluationBox.FormattingEnabled = true;
			this.evaluationBox.Location = new System.Drawing.Point(392, 3);
			this.evaluationBox.Name = "evaluationBox";
			this.evaluationBox.Size = new System.Drawing.Size(238, 33);
			this.evaluationBox.TabIndex = 3;
			this.evaluationBox.SelectedIndexChanged += new System.EventHandler(this.EvaluationBox_SelectedIndexChanged);
			// 
			// unitLabel
			// 
			this.unitLabel.AutoSize = true;
			this.unitLabel.Font = new System.Drawing.Font("Segoe UI Semibold", 14.25F, System.Drawing.FontStyle.Bold);
			this.unitLabel.Location = new System.Drawing.Point(139, 5);
			this.unitLabel.Margin = new System.Windows.Forms.Padding(0, 8, 3, 0);
			this.unitLabel.Name = "unitLabel";
			this.unitLabel.Size = new System.Drawing.Size(80, 25);
			this.unitLabel.TabIndex = 6;
			this.unitLabel.Text = "<units>";
			// 
			// toleranceBox
			// 
			this.toleranceBox.Font = new System.Drawing.Font("Segoe UI", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.toleranceBox.Location = new System.Drawing.Point(36, 0);
			this.toleranceBox.Margin = new System.Windows.Forms.Padding(4, 3, 0, 0);
			this.toleranceBox.Name = "toleranceBox";
			this.toleranceBox.Size = new System.Drawing.Size(103, 33);
			this.toleranceBox.TabIndex = 7;
			this.toleranceBox.TabStop = false;
			// 
			// toleranceLabel
			// 
			this.toleranceLabel.AutoSize = true;
			this.toleranceLabel.Font = new System.Drawing.Font("Segoe UI", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.toleranceLabel.Location = new System.Drawing.Point(1, 1);
			this.toleranceLabel.Margin = new System.Windows.Forms.Padding(0, 4, 0, 0);
			this.toleranceLabel.Name = "toleranceLabel";
			this.toleranceLabel.Size = new System.Drawing.Size(31, 32);
			this.toleranceLabel.TabIndex = 8;
			this.toleranceLabel.Text = "±";
			// 
			// conditionBox
			// 
			this.conditionBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.conditionBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.conditionBox.Font = new System.Drawing.Font("Segoe UI Semibold", 14.25F, System.Drawing.FontStyle.Bold);
			this.conditionBox.FormattingEnabled = true;
			this.conditionBox.Location = new System.Drawing.Point(66, 3);
			this.conditionBox.Name = "conditionBox";
			this.conditionBox.Size = new System.Drawing.Size(286, 34);
			this.conditionBox.TabIndex = 4;
			// 
			// calcComboBox
			// 
			this.calcComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.calcComboBox.Font = new System.Drawing.Font("Segoe UI", 14.25F);
			this.calcComboBox.FormattingEnabled = true;
			this.calcComboBox.Location = new System.Drawing.Point(883, 3);
			this.calcComboBox.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
			this.calcComboBox.Name = "calcComboBox";
			this.calcComboBox.Size = new System.Drawing.Size(202, 33);
			this.calcComboBox.TabIndex = 9;
			// 
			// compositeCheck
			// 
			this.compositeCheck.FalseString = "Value";
			this.compositeCheck.Font = new System.Drawing.Font("Segoe UI Semibold", 14.25F, System.Drawing.FontStyle.Bold);
			this.compositeCheck.Location = new System.Drawing.Point(636, 3);
			this.compositeCheck.Name = "compositeCheck";
			this.compositeCheck.Size = new System.Drawing.Size(133, 34);
			this.compositeCheck.TabIndex = 10;
			this.compositeCheck.TrueString = "Calc";
			this.compositeCheck.UseVisualStyleBackColor = true;
			this.compositeCheck.CheckedChanged += new System.EventHandler(this.SliderCheckBox1_CheckedChanged);
			// 
			// flowLayoutPanel1
			// 
			this.flowLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
			| System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.flowLayoutPanel1.Controls.Add(this.delete);
			this.flowLayoutPanel1.Controls.Add(this.conditionBox);
			this.flowLayoutPanel1.Controls.Add(this.ifLabel);
			this.flowLayoutPanel1.Controls.Add(this.evaluationBox);
			this.flowLayoutPanel1.Controls.Add(this.compositeCheck);
			this.flowLayoutPanel1.Controls.Add(this.valueBox);
			this.flowLayoutPanel1.Controls.Add(this.calcComboBox);
			this.flowLayoutPanel1.Controls.Add(this.toleranceAndUnits);
			this.flowLayoutPanel1.Controls.Add(this.constraintBox);
			this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 0);
			this.flowLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
			this.flowLayoutPanel1.Name = "flowLayoutPanel1";
			this.flowLayoutPanel1.Size = new System.Drawing.Size(1535, 43);
			this.flowLayoutPanel1.TabIndex = 11;
			// 
			// delete
			// 
			this.delete.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.delete.Image = global::Norvator.BC2configurator.Properties.Resources.program_icon_delete;
			this.delete.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.delete.Location = new System.Drawing.Point(3, 3);
			this.delete.Margin = new System.Windows.Forms.Padding(3, 3, 8, 3);
			this.delete.Name = "delete";
			this.delete.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
			this.delete.Size = new System.Drawing.Size(52, 34);
			this.delete.TabIndex = 15;
			this.delete.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.delete.UseVisualStyleBackColor = true;
			this.delete.Click += new System.EventHandler(this.delete_Click);
			// 
			// valueBox
			// 
			this.valueBox.Font = new System.Drawing.Font("Segoe UI", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.valueBox.Location = new System.Drawing.Point(776, 3);
			this.valueBox.Margin = new System.Windows.Forms.Padding(4, 3, 0, 0);
			this.valueBox.Name = "valueBox";
			this.valueBox.Size = new System.Drawing.Size(103, 33);
			this.valueBox.TabIndex = 11;
			this.valueBox.TabStop = false;
			// 
			// toleranceAndUnits
			// 
			this.toleranceAndUnits.Controls.Add(this.toleranceBox);
			this.toleranceAndUnits.Controls.Add(this.unitLabel);
			this.toleranceAndUnits.Controls.Add(this.toleranceLabel);
			this.toleranceAndUnits.Location = new System.Drawing.Point(1092, 3);
			this.toleranceAndUnits.Name = "toleranceAndUnits";
			this.toleranceAndUnits.Size = new System.Drawing.Size(256, 35);
			this.toleranceAndUnits.TabIndex = 12;
			// 
			// constraintBox
			// 
			this.constraintBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.constraintBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.constraintBox.Font = new System.Drawing.Font("Segoe UI Semibold", 14.25F, System.Drawing.FontStyle.Bold);
			this.constraintBox.FormattingEnabled = true;
			this.constraintBox.Location = new System.Drawing.Point(1354, 3);
			this.constraintBox.Name = "constraintBox";
			this.constraintBox.Size = new System.Drawing.Size(176, 34);
			this.constraintBox.TabIndex = 13;
			// 
			// DataPointDisplayConditionControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.flowLayoutPanel1);
			this.Name = "DataPointDisplayConditionControl";
			this.Size = new System.Drawing.Size(1535, 43);
			this.flowLayoutPanel1.ResumeLayout(false);
			this.flowLayoutPanel1.PerformLayout();
			this.toleranceAndUnits.ResumeLayout(false);
			this.toleranceAndUnits.PerformLayout();
			this.ResumeLayout(false);
		}

		private System.Windows.Forms.Label ifLabel;
		private System.Windows.Forms.ComboBox evaluationBox;
		private Norvator.Common.UI.Controls.ColorComboBox conditionBox;
		private System.Windows.Forms.Label unitLabel;
		private System.Windows.Forms.TextBox toleranceBox;
		private System.Windows.Forms.Label toleranceLabel;
		private System.Windows.Forms.ComboBox calcComboBox;
		private Norvator.Common.UI.Controls.SliderCheckBox compositeCheck;
		private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
		private System.Windows.Forms.TextBox valueBox;
		private System.Windows.Forms.Panel toleranceAndUnits;
		private Norvator.Common.UI.Controls.ColorComboBox constraintBox;
		private System.Windows.Forms.Button delete;
	}
}
