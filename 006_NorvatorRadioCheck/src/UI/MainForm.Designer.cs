namespace Norvator.RadioCheck.UI
{
    partial class MainForm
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.portLabel = new System.Windows.Forms.Label();
            this.portBox = new System.Windows.Forms.ComboBox();
            this.openButton = new System.Windows.Forms.Button();
            this.radioList = new System.Windows.Forms.ListBox();
            this.searchButton = new System.Windows.Forms.Button();
            this.pingButton = new System.Windows.Forms.CheckBox();
            this.txLabel = new System.Windows.Forms.Label();
            this.txChart = new Norvator.RadioCheck.UI.Controls.SignalStrengthChart();
            this.rxLabel = new System.Windows.Forms.Label();
            this.rxChart = new Norvator.RadioCheck.UI.Controls.SignalStrengthChart();
            this.logList = new System.Windows.Forms.ListBox();
            this.pingTimer = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // portLabel
            // 
            this.portLabel.AutoSize = true;
            this.portLabel.Location = new System.Drawing.Point(12, 15);
            this.portLabel.Name = "portLabel";
            this.portLabel.Size = new System.Drawing.Size(29, 13);
            this.portLabel.TabIndex = 0;
            this.portLabel.Text = "Port:";
            // 
            // portBox
            // 
            this.portBox.Location = new System.Drawing.Point(50, 12);
            this.portBox.Name = "portBox";
            this.portBox.Size = new System.Drawing.Size(200, 21);
            this.portBox.TabIndex = 1;
            // 
            // openButton
            // 
            this.openButton.Location = new System.Drawing.Point(260, 10);
            this.openButton.Name = "openButton";
            this.openButton.Size = new System.Drawing.Size(75, 23);
            this.openButton.TabIndex = 2;
            this.openButton.Text = "Open";
            this.openButton.UseVisualStyleBackColor = true;
            this.openButton.Click += new System.EventHandler(this.openButton_Click);
            // 
            // radioList
            // 
            this.radioList.Location = new System.Drawing.Point(12, 45);
            this.radioList.Name = "radioList";
            this.radioList.Size = new System.Drawing.Size(200, 186);
            this.radioList.TabIndex = 3;
            // 
            // searchButton
            // 
            this.searchButton.Enabled = false;
            this.searchButton.Location = new System.Drawing.Point(12, 240);
            this.searchButton.Name = "searchButton";
            this.searchButton.Size = new System.Drawing.Size(95, 23);
            this.searchButton.TabIndex = 4;
            this.searchButton.Text = "Search";
            this.searchButton.UseVisualStyleBackColor = true;
            this.searchButton.Click += new System.EventHandler(this.searchButton_Click);
            // 
            // pingButton
            // 
            this.pingButton.Appearance = System.Windows.Forms.Appearance.Button;
            this.pingButton.Enabled = false;
            this.pingButton.Location = new System.Drawing.Point(117, 240);
            this.pingButton.Name = "pingButton";
            this.pingButton.Size = new System.Drawing.Size(95, 23);
            this.pingButton.TabIndex = 5;
            this.pingButton.Text = "Ping";
            this.pingButton.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.pingButton.UseVisualStyleBackColor = true;
            this.pingButton.CheckedChanged += new System.EventHandler(this.pingButton_CheckedChanged);
            // 
            // txLabel
            // 
            this.txLabel.AutoSize = true;
            this.txLabel.Location = new System.Drawing.Point(225, 45);
            this.txLabel.Name = "txLabel";
            this.txLabel.Size = new System.Drawing.Size(21, 13);
            this.txLabel.TabIndex = 6;
            this.txLabel.Text = "TX";
            // 
            // txChart
            // 
            this.txChart.BackColor = System.Drawing.SystemColors.Window;
            this.txChart.ForeColor = System.Drawing.Color.SteelBlue;
            this.txChart.Location = new System.Drawing.Point(225, 61);
            this.txChart.Name = "txChart";
            this.txChart.ShowValue = Norvator.RadioCheck.UI.Controls.SignalStrengthChart.DisplayValue.TX;
            this.txChart.Size = new System.Drawing.Size(400, 80);
            this.txChart.TabIndex = 7;
            // 
            // rxLabel
            // 
            this.rxLabel.AutoSize = true;
            this.rxLabel.Location = new System.Drawing.Point(225, 150);
            this.rxLabel.Name = "rxLabel";
            this.rxLabel.Size = new System.Drawing.Size(22, 13);
            this.rxLabel.TabIndex = 8;
            this.rxLabel.Text = "RX";
            // 
            // rxChart
            // 
            this.rxChart.BackColor = System.Drawing.SystemColors.Window;
            this.rxChart.ForeColor = System.Drawing.Color.SteelBlue;
            this.rxChart.Location = new System.Drawing.Point(225, 166);
            this.rxChart.Name = "rxChart";
            this.rxChart.ShowValue = Norvator.RadioCheck.UI.Controls.SignalStrengthChart.DisplayValue.RX;
            this.rxChart.Size = new System.Drawing.Size(400, 80);
            this.rxChart.TabIndex = 9;
            // 
            // logList
            // 
            this.logList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.logList.HorizontalScrollbar = true;
            this.logList.Location = new System.Drawing.Point(12, 275);
            this.logList.Name = "logList";
            this.logList.Size = new System.Drawing.Size(613, 186);
            this.logList.TabIndex = 10;
            // 
            // pingTimer
            // 
            this.pingTimer.Interval = 1000;
            this.pingTimer.Tick += new System.EventHandler(this.pingTimer_Tick);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(637, 473);
            this.Controls.Add(this.portLabel);
            this.Controls.Add(this.portBox);
            this.Controls.Add(this.openButton);
            this.Controls.Add(this.radioList);
            this.Controls.Add(this.searchButton);
            this.Controls.Add(this.pingButton);
            this.Controls.Add(this.txLabel);
            this.Controls.Add(this.txChart);
            this.Controls.Add(this.rxLabel);
            this.Controls.Add(this.rxChart);
            this.Controls.Add(this.logList);
            this.Name = "MainForm";
            this.Text = "Radio Check";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.MainForm_FormClosed);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label portLabel;
        private System.Windows.Forms.ComboBox portBox;
        private System.Windows.Forms.Button openButton;
        internal System.Windows.Forms.ListBox radioList;
        private System.Windows.Forms.Button searchButton;
        internal System.Windows.Forms.CheckBox pingButton;
        private System.Windows.Forms.Label txLabel;
        internal Norvator.RadioCheck.UI.Controls.SignalStrengthChart txChart;
        private System.Windows.Forms.Label rxLabel;
        internal Norvator.RadioCheck.UI.Controls.SignalStrengthChart rxChart;
        internal System.Windows.Forms.ListBox logList;
        private System.Windows.Forms.Timer pingTimer;
    }
}
