namespace Norvator.BC2gui.UI.Controls
{
    partial class PumpDetailControl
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
            if (disposing)
            {
                Program.OnBlink -= Program_OnBlink;
                if (stepRelease != null)
                {
                    System.Windows.Forms.Application.RemoveMessageFilter(stepRelease);
                }
                if (components != null)
                {
                    components.Dispose();
                }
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
            this.components = new System.ComponentModel.Container();
            this.nameLabel = new System.Windows.Forms.Label();
            this.stateLabel = new System.Windows.Forms.Label();
            this.meterPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.commandPanel = new System.Windows.Forms.Panel();
            this.startButton = new Norvator.BC2gui.UI.BaseButton();
            this.stopButton = new Norvator.BC2gui.UI.BaseButton();
            this.idleButton = new Norvator.BC2gui.UI.BaseButton();
            this.speedLabel = new System.Windows.Forms.Label();
            this.rpmDownButton = new Norvator.BC2gui.UI.BaseButton();
            this.rpmValueLabel = new System.Windows.Forms.Label();
            this.rpmUpButton = new Norvator.BC2gui.UI.BaseButton();
            this.rpmSetButton = new Norvator.BC2gui.UI.BaseButton();
            this.cruiseLabel = new System.Windows.Forms.Label();
            this.cruiseMinDownButton = new Norvator.BC2gui.UI.BaseButton();
            this.cruiseMinLabel = new System.Windows.Forms.Label();
            this.cruiseMinUpButton = new Norvator.BC2gui.UI.BaseButton();
            this.cruiseMaxDownButton = new Norvator.BC2gui.UI.BaseButton();
            this.cruiseMaxLabel = new System.Windows.Forms.Label();
            this.cruiseMaxUpButton = new Norvator.BC2gui.UI.BaseButton();
            this.cruiseSetButton = new Norvator.BC2gui.UI.BaseButton();
            this.pumpStirPanel = new System.Windows.Forms.Panel();
            this.pumpButton = new Norvator.BC2gui.UI.BaseButton();
            this.stirButton = new Norvator.BC2gui.UI.BaseButton();
            this.pumpStirLabel = new System.Windows.Forms.Label();
            this.messageLabel = new System.Windows.Forms.Label();
            this.messageTextBox = new System.Windows.Forms.TextBox();
            this.sendTextButton = new Norvator.BC2gui.UI.BaseButton();
            this.killPowerButton = new Norvator.BC2gui.UI.BaseButton();
            this.valvePanel = new System.Windows.Forms.FlowLayoutPanel();
            this.sendValvesButton = new Norvator.BC2gui.UI.BaseButton();
            this.stepTimer = new System.Windows.Forms.Timer(this.components);
            this.commandPanel.SuspendLayout();
            this.pumpStirPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // nameLabel
            // 
            this.nameLabel.AutoEllipsis = true;
            this.nameLabel.Font = new System.Drawing.Font("Segoe UI", 20.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.nameLabel.Location = new System.Drawing.Point(10, 6);
            this.nameLabel.Name = "nameLabel";
            this.nameLabel.Size = new System.Drawing.Size(420, 40);
            this.nameLabel.TabIndex = 0;
            this.nameLabel.Text = "<PumpName>";
            // 
            // stateLabel
            // 
            this.stateLabel.AutoEllipsis = true;
            this.stateLabel.Font = new System.Drawing.Font("Segoe UI", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.stateLabel.Location = new System.Drawing.Point(10, 46);
            this.stateLabel.Name = "stateLabel";
            this.stateLabel.Size = new System.Drawing.Size(420, 32);
            this.stateLabel.TabIndex = 1;
            this.stateLabel.Text = "NO DATA";
            // 
            // meterPanel
            // 
            this.meterPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.meterPanel.AutoScroll = true;
            this.meterPanel.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.meterPanel.Location = new System.Drawing.Point(10, 86);
            this.meterPanel.Name = "meterPanel";
            this.meterPanel.Size = new System.Drawing.Size(430, 535);
            this.meterPanel.TabIndex = 2;
            this.meterPanel.WrapContents = false;
            // 
            // commandPanel
            // 
            this.commandPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.commandPanel.Controls.Add(this.startButton);
            this.commandPanel.Controls.Add(this.stopButton);
            this.commandPanel.Controls.Add(this.idleButton);
            this.commandPanel.Controls.Add(this.speedLabel);
            this.commandPanel.Controls.Add(this.rpmDownButton);
            this.commandPanel.Controls.Add(this.rpmValueLabel);
            this.commandPanel.Controls.Add(this.rpmUpButton);
            this.commandPanel.Controls.Add(this.rpmSetButton);
            this.commandPanel.Controls.Add(this.cruiseLabel);
            this.commandPanel.Controls.Add(this.cruiseMinDownButton);
            this.commandPanel.Controls.Add(this.cruiseMinLabel);
            this.commandPanel.Controls.Add(this.cruiseMinUpButton);
            this.commandPanel.Controls.Add(this.cruiseMaxDownButton);
            this.commandPanel.Controls.Add(this.cruiseMaxLabel);
            this.commandPanel.Controls.Add(this.cruiseMaxUpButton);
            this.commandPanel.Controls.Add(this.cruiseSetButton);
            this.commandPanel.Controls.Add(this.pumpStirPanel);
            this.commandPanel.Controls.Add(this.messageLabel);
            this.commandPanel.Controls.Add(this.messageTextBox);
            this.commandPanel.Controls.Add(this.sendTextButton);
            this.commandPanel.Controls.Add(this.killPowerButton);
            this.commandPanel.Location = new System.Drawing.Point(450, 6);
            this.commandPanel.Name = "commandPanel";
            this.commandPanel.Size = new System.Drawing.Size(470, 615);
            this.commandPanel.TabIndex = 3;
            // 
            // startButton
            // 
            this.startButton.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.startButton.Location = new System.Drawing.Point(0, 0);
            this.startButton.Name = "startButton";
            this.startButton.Size = new System.Drawing.Size(145, 70);
            this.startButton.TabIndex = 0;
            this.startButton.Text = "START";
            this.startButton.ThemeExempt = false;
            this.startButton.UseVisualStyleBackColor = false;
            this.startButton.Click += new System.EventHandler(this.startButton_Click);
            // 
            // stopButton
            // 
            this.stopButton.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.stopButton.Location = new System.Drawing.Point(155, 0);
            this.stopButton.Name = "stopButton";
            this.stopButton.Size = new System.Drawing.Size(145, 70);
            this.stopButton.TabIndex = 1;
            this.stopButton.Text = "STOP";
            this.stopButton.ThemeExempt = false;
            this.stopButton.UseVisualStyleBackColor = false;
            this.stopButton.Click += new System.EventHandler(this.stopButton_Click);
            // 
            // idleButton
            // 
            this.idleButton.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.idleButton.Location = new System.Drawing.Point(310, 0);
            this.idleButton.Name = "idleButton";
            this.idleButton.Size = new System.Drawing.Size(145, 70);
            this.idleButton.TabIndex = 2;
            this.idleButton.Text = "IDLE";
            this.idleButton.ThemeExempt = false;
            this.idleButton.UseVisualStyleBackColor = false;
            this.idleButton.Click += new System.EventHandler(this.idleButton_Click);
            // 
            // speedLabel
            // 
            this.speedLabel.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.speedLabel.Location = new System.Drawing.Point(0, 80);
            this.speedLabel.Name = "speedLabel";
            this.speedLabel.Size = new System.Drawing.Size(300, 28);
            this.speedLabel.TabIndex = 3;
            this.speedLabel.Text = "Speed (RPM)";
            // 
            // rpmDownButton
            // 
            this.rpmDownButton.Font = new System.Drawing.Font("Segoe UI", 18F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rpmDownButton.Location = new System.Drawing.Point(0, 110);
            this.rpmDownButton.Name = "rpmDownButton";
            this.rpmDownButton.Size = new System.Drawing.Size(70, 60);
            this.rpmDownButton.TabIndex = 4;
            this.rpmDownButton.Text = "−";
            this.rpmDownButton.ThemeExempt = false;
            this.rpmDownButton.UseVisualStyleBackColor = false;
            // 
            // rpmValueLabel
            // 
            this.rpmValueLabel.Font = new System.Drawing.Font("Segoe UI", 18F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rpmValueLabel.Location = new System.Drawing.Point(75, 110);
            this.rpmValueLabel.Name = "rpmValueLabel";
            this.rpmValueLabel.Size = new System.Drawing.Size(150, 60);
            this.rpmValueLabel.TabIndex = 5;
            this.rpmValueLabel.Text = "800";
            this.rpmValueLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // rpmUpButton
            // 
            this.rpmUpButton.Font = new System.Drawing.Font("Segoe UI", 18F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rpmUpButton.Location = new System.Drawing.Point(230, 110);
            this.rpmUpButton.Name = "rpmUpButton";
            this.rpmUpButton.Size = new System.Drawing.Size(70, 60);
            this.rpmUpButton.TabIndex = 6;
            this.rpmUpButton.Text = "+";
            this.rpmUpButton.ThemeExempt = false;
            this.rpmUpButton.UseVisualStyleBackColor = false;
            // 
            // rpmSetButton
            // 
            this.rpmSetButton.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rpmSetButton.Location = new System.Drawing.Point(310, 110);
            this.rpmSetButton.Name = "rpmSetButton";
            this.rpmSetButton.Size = new System.Drawing.Size(145, 60);
            this.rpmSetButton.TabIndex = 7;
            this.rpmSetButton.Text = "SET SPEED";
            this.rpmSetButton.ThemeExempt = false;
            this.rpmSetButton.UseVisualStyleBackColor = false;
            this.rpmSetButton.Click += new System.EventHandler(this.rpmSetButton_Click);
            // 
            // cruiseLabel
            // 
            this.cruiseLabel.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cruiseLabel.Location = new System.Drawing.Point(0, 180);
            this.cruiseLabel.Name = "cruiseLabel";
            this.cruiseLabel.Size = new System.Drawing.Size(300, 28);
            this.cruiseLabel.TabIndex = 8;
            this.cruiseLabel.Text = "Cruise pressure (min / max)";
            // 
            // cruiseMinDownButton
            // 
            this.cruiseMinDownButton.Font = new System.Drawing.Font("Segoe UI", 18F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cruiseMinDownButton.Location = new System.Drawing.Point(0, 210);
            this.cruiseMinDownButton.Name = "cruiseMinDownButton";
            this.cruiseMinDownButton.Size = new System.Drawing.Size(50, 60);
            this.cruiseMinDownButton.TabIndex = 9;
            this.cruiseMinDownButton.Text = "−";
            this.cruiseMinDownButton.ThemeExempt = false;
            this.cruiseMinDownButton.UseVisualStyleBackColor = false;
            // 
            // cruiseMinLabel
            // 
            this.cruiseMinLabel.Font = new System.Drawing.Font("Segoe UI", 18F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cruiseMinLabel.Location = new System.Drawing.Point(52, 210);
            this.cruiseMinLabel.Name = "cruiseMinLabel";
            this.cruiseMinLabel.Size = new System.Drawing.Size(66, 60);
            this.cruiseMinLabel.TabIndex = 10;
            this.cruiseMinLabel.Text = "0";
            this.cruiseMinLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // cruiseMinUpButton
            // 
            this.cruiseMinUpButton.Font = new System.Drawing.Font("Segoe UI", 18F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cruiseMinUpButton.Location = new System.Drawing.Point(120, 210);
            this.cruiseMinUpButton.Name = "cruiseMinUpButton";
            this.cruiseMinUpButton.Size = new System.Drawing.Size(50, 60);
            this.cruiseMinUpButton.TabIndex = 11;
            this.cruiseMinUpButton.Text = "+";
            this.cruiseMinUpButton.ThemeExempt = false;
            this.cruiseMinUpButton.UseVisualStyleBackColor = false;
            // 
            // cruiseMaxDownButton
            // 
            this.cruiseMaxDownButton.Font = new System.Drawing.Font("Segoe UI", 18F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cruiseMaxDownButton.Location = new System.Drawing.Point(180, 210);
            this.cruiseMaxDownButton.Name = "cruiseMaxDownButton";
            this.cruiseMaxDownButton.Size = new System.Drawing.Size(50, 60);
            this.cruiseMaxDownButton.TabIndex = 12;
            this.cruiseMaxDownButton.Text = "−";
            this.cruiseMaxDownButton.ThemeExempt = false;
            this.cruiseMaxDownButton.UseVisualStyleBackColor = false;
            // 
            // cruiseMaxLabel
            // 
            this.cruiseMaxLabel.Font = new System.Drawing.Font("Segoe UI", 18F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cruiseMaxLabel.Location = new System.Drawing.Point(232, 210);
            this.cruiseMaxLabel.Name = "cruiseMaxLabel";
            this.cruiseMaxLabel.Size = new System.Drawing.Size(66, 60);
            this.cruiseMaxLabel.TabIndex = 13;
            this.cruiseMaxLabel.Text = "0";
            this.cruiseMaxLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // cruiseMaxUpButton
            // 
            this.cruiseMaxUpButton.Font = new System.Drawing.Font("Segoe UI", 18F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cruiseMaxUpButton.Location = new System.Drawing.Point(300, 210);
            this.cruiseMaxUpButton.Name = "cruiseMaxUpButton";
            this.cruiseMaxUpButton.Size = new System.Drawing.Size(50, 60);
            this.cruiseMaxUpButton.TabIndex = 14;
            this.cruiseMaxUpButton.Text = "+";
            this.cruiseMaxUpButton.ThemeExempt = false;
            this.cruiseMaxUpButton.UseVisualStyleBackColor = false;
            // 
            // cruiseSetButton
            // 
            this.cruiseSetButton.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cruiseSetButton.Location = new System.Drawing.Point(360, 210);
            this.cruiseSetButton.Name = "cruiseSetButton";
            this.cruiseSetButton.Size = new System.Drawing.Size(95, 60);
            this.cruiseSetButton.TabIndex = 15;
            this.cruiseSetButton.Text = "CRUISE";
            this.cruiseSetButton.ThemeExempt = false;
            this.cruiseSetButton.UseVisualStyleBackColor = false;
            this.cruiseSetButton.Click += new System.EventHandler(this.cruiseSetButton_Click);
            // 
            // pumpStirPanel
            // 
            this.pumpStirPanel.Controls.Add(this.pumpButton);
            this.pumpStirPanel.Controls.Add(this.stirButton);
            this.pumpStirPanel.Controls.Add(this.pumpStirLabel);
            this.pumpStirPanel.Location = new System.Drawing.Point(0, 285);
            this.pumpStirPanel.Name = "pumpStirPanel";
            this.pumpStirPanel.Size = new System.Drawing.Size(455, 70);
            this.pumpStirPanel.TabIndex = 16;
            // 
            // pumpButton
            // 
            this.pumpButton.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.pumpButton.Location = new System.Drawing.Point(0, 0);
            this.pumpButton.Name = "pumpButton";
            this.pumpButton.Size = new System.Drawing.Size(145, 70);
            this.pumpButton.TabIndex = 0;
            this.pumpButton.Text = "PUMP";
            this.pumpButton.ThemeExempt = false;
            this.pumpButton.UseVisualStyleBackColor = false;
            this.pumpButton.Click += new System.EventHandler(this.pumpButton_Click);
            // 
            // stirButton
            // 
            this.stirButton.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.stirButton.Location = new System.Drawing.Point(155, 0);
            this.stirButton.Name = "stirButton";
            this.stirButton.Size = new System.Drawing.Size(145, 70);
            this.stirButton.TabIndex = 1;
            this.stirButton.Text = "STIR";
            this.stirButton.ThemeExempt = false;
            this.stirButton.UseVisualStyleBackColor = false;
            this.stirButton.Click += new System.EventHandler(this.stirButton_Click);
            // 
            // pumpStirLabel
            // 
            this.pumpStirLabel.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.pumpStirLabel.Location = new System.Drawing.Point(310, 0);
            this.pumpStirLabel.Name = "pumpStirLabel";
            this.pumpStirLabel.Size = new System.Drawing.Size(145, 70);
            this.pumpStirLabel.TabIndex = 2;
            this.pumpStirLabel.Text = "Default";
            this.pumpStirLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // messageLabel
            // 
            this.messageLabel.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.messageLabel.Location = new System.Drawing.Point(0, 370);
            this.messageLabel.Name = "messageLabel";
            this.messageLabel.Size = new System.Drawing.Size(300, 28);
            this.messageLabel.TabIndex = 17;
            this.messageLabel.Text = "Message to the pump";
            // 
            // messageTextBox
            // 
            this.messageTextBox.Font = new System.Drawing.Font("Segoe UI", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.messageTextBox.Location = new System.Drawing.Point(0, 400);
            this.messageTextBox.Name = "messageTextBox";
            this.messageTextBox.Size = new System.Drawing.Size(455, 33);
            this.messageTextBox.TabIndex = 18;
            // 
            // sendTextButton
            // 
            this.sendTextButton.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sendTextButton.Location = new System.Drawing.Point(0, 445);
            this.sendTextButton.Name = "sendTextButton";
            this.sendTextButton.Size = new System.Drawing.Size(220, 60);
            this.sendTextButton.TabIndex = 19;
            this.sendTextButton.Text = "SEND TEXT";
            this.sendTextButton.ThemeExempt = false;
            this.sendTextButton.UseVisualStyleBackColor = false;
            this.sendTextButton.Click += new System.EventHandler(this.sendTextButton_Click);
            // 
            // killPowerButton
            // 
            this.killPowerButton.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.killPowerButton.Location = new System.Drawing.Point(235, 445);
            this.killPowerButton.Name = "killPowerButton";
            this.killPowerButton.Size = new System.Drawing.Size(220, 60);
            this.killPowerButton.TabIndex = 20;
            this.killPowerButton.Text = "KILL POWER";
            this.killPowerButton.ThemeExempt = false;
            this.killPowerButton.UseVisualStyleBackColor = false;
            this.killPowerButton.Click += new System.EventHandler(this.killPowerButton_Click);
            // 
            // valvePanel
            // 
            this.valvePanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.valvePanel.AutoScroll = true;
            this.valvePanel.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.valvePanel.Location = new System.Drawing.Point(930, 6);
            this.valvePanel.Name = "valvePanel";
            this.valvePanel.Size = new System.Drawing.Size(360, 545);
            this.valvePanel.TabIndex = 4;
            this.valvePanel.WrapContents = false;
            // 
            // sendValvesButton
            // 
            this.sendValvesButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.sendValvesButton.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sendValvesButton.Location = new System.Drawing.Point(930, 561);
            this.sendValvesButton.Name = "sendValvesButton";
            this.sendValvesButton.Size = new System.Drawing.Size(297, 60);
            this.sendValvesButton.TabIndex = 5;
            this.sendValvesButton.Text = "SEND VALVES";
            this.sendValvesButton.ThemeExempt = false;
            this.sendValvesButton.UseVisualStyleBackColor = false;
            this.sendValvesButton.Click += new System.EventHandler(this.sendValvesButton_Click);
            // 
            // stepTimer
            // 
            this.stepTimer.Tick += new System.EventHandler(this.stepTimer_Tick);
            // 
            // PumpDetailControl
            // 
            this.Controls.Add(this.sendValvesButton);
            this.Controls.Add(this.valvePanel);
            this.Controls.Add(this.commandPanel);
            this.Controls.Add(this.meterPanel);
            this.Controls.Add(this.stateLabel);
            this.Controls.Add(this.nameLabel);
            this.Name = "PumpDetailControl";
            this.Size = new System.Drawing.Size(1303, 631);
            this.Load += new System.EventHandler(this.PumpDetailControl_Load);
            this.commandPanel.ResumeLayout(false);
            this.pumpStirPanel.ResumeLayout(false);
            this.commandPanel.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label nameLabel;
        private System.Windows.Forms.Label stateLabel;
        private System.Windows.Forms.FlowLayoutPanel meterPanel;
        private System.Windows.Forms.Panel commandPanel;
        private Norvator.BC2gui.UI.BaseButton startButton;
        private Norvator.BC2gui.UI.BaseButton stopButton;
        private Norvator.BC2gui.UI.BaseButton idleButton;
        private System.Windows.Forms.Label speedLabel;
        private Norvator.BC2gui.UI.BaseButton rpmDownButton;
        private System.Windows.Forms.Label rpmValueLabel;
        private Norvator.BC2gui.UI.BaseButton rpmUpButton;
        private Norvator.BC2gui.UI.BaseButton rpmSetButton;
        private System.Windows.Forms.Label cruiseLabel;
        private Norvator.BC2gui.UI.BaseButton cruiseMinDownButton;
        private System.Windows.Forms.Label cruiseMinLabel;
        private Norvator.BC2gui.UI.BaseButton cruiseMinUpButton;
        private Norvator.BC2gui.UI.BaseButton cruiseMaxDownButton;
        private System.Windows.Forms.Label cruiseMaxLabel;
        private Norvator.BC2gui.UI.BaseButton cruiseMaxUpButton;
        private Norvator.BC2gui.UI.BaseButton cruiseSetButton;
        private System.Windows.Forms.Panel pumpStirPanel;
        private Norvator.BC2gui.UI.BaseButton pumpButton;
        private Norvator.BC2gui.UI.BaseButton stirButton;
        private System.Windows.Forms.Label pumpStirLabel;
        private System.Windows.Forms.Label messageLabel;
        private System.Windows.Forms.TextBox messageTextBox;
        private Norvator.BC2gui.UI.BaseButton sendTextButton;
        private Norvator.BC2gui.UI.BaseButton killPowerButton;
        private System.Windows.Forms.FlowLayoutPanel valvePanel;
        private Norvator.BC2gui.UI.BaseButton sendValvesButton;
        private System.Windows.Forms.Timer stepTimer;
    }
}
