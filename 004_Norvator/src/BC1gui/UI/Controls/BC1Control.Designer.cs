using System.Windows.Forms;

using Norvator.BC2gui.UI.Controls;

namespace Norvator.BC1gui.UI.Controls
{
    partial class BC1Control
    {
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer components;

        private TableLayoutPanel rootTable;
        private TableLayoutPanel leftTable;
        private TableLayoutPanel rightTable;
        private TableLayoutPanel keypad;
        private TableLayoutPanel linkButtons;
        private TableLayoutPanel engineButtons;
        private _20x4Display display;
        internal Button upButton;
        internal Button downButton;
        private Button leftButton;
        private Button rightButton;
        internal Button enterButton;
        private Button escapeButton;
        internal Label statusLabel;
        internal ListBox unitList;
        private Button searchButton;
        internal Button connectButton;
        internal Button disconnectButton;
        private CheckBox highPowerCheckBox;
        internal Button stopButton;
        internal Button idleButton;
        private Timer linkTimer;

        /// <summary>
        /// Designer support - do not modify the following method content
        /// with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.rootTable = new System.Windows.Forms.TableLayoutPanel();
            this.leftTable = new System.Windows.Forms.TableLayoutPanel();
            this.rightTable = new System.Windows.Forms.TableLayoutPanel();
            this.keypad = new System.Windows.Forms.TableLayoutPanel();
            this.linkButtons = new System.Windows.Forms.TableLayoutPanel();
            this.engineButtons = new System.Windows.Forms.TableLayoutPanel();
            this.display = new Norvator.BC2gui.UI.Controls._20x4Display();
            this.upButton = new System.Windows.Forms.Button();
            this.downButton = new System.Windows.Forms.Button();
            this.leftButton = new System.Windows.Forms.Button();
            this.rightButton = new System.Windows.Forms.Button();
            this.enterButton = new System.Windows.Forms.Button();
            this.escapeButton = new System.Windows.Forms.Button();
            this.statusLabel = new System.Windows.Forms.Label();
            this.unitList = new System.Windows.Forms.ListBox();
            this.searchButton = new System.Windows.Forms.Button();
            this.connectButton = new System.Windows.Forms.Button();
            this.disconnectButton = new System.Windows.Forms.Button();
            this.highPowerCheckBox = new System.Windows.Forms.CheckBox();
            this.stopButton = new System.Windows.Forms.Button();
            this.idleButton = new System.Windows.Forms.Button();
            this.linkTimer = new System.Windows.Forms.Timer(this.components);
            this.rootTable.SuspendLayout();
            this.leftTable.SuspendLayout();
            this.rightTable.SuspendLayout();
            this.keypad.SuspendLayout();
            this.linkButtons.SuspendLayout();
            this.engineButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // rootTable
            // 
            this.rootTable.ColumnCount = 2;
            this.rootTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 60F));
            this.rootTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 40F));
            this.rootTable.Controls.Add(this.leftTable, 0, 0);
            this.rootTable.Controls.Add(this.rightTable, 1, 0);
            this.rootTable.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rootTable.Name = "rootTable";
            this.rootTable.RowCount = 1;
            this.rootTable.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.rootTable.TabIndex = 0;
            // 
            // leftTable
            // 
            this.leftTable.ColumnCount = 1;
            this.leftTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.leftTable.Controls.Add(this.display, 0, 0);
            this.leftTable.Controls.Add(this.keypad, 0, 1);
            this.leftTable.Dock = System.Windows.Forms.DockStyle.Fill;
            this.leftTable.Name = "leftTable";
            this.leftTable.RowCount = 2;
            this.leftTable.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.leftTable.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.leftTable.TabIndex = 0;
            // 
            // display
            // 
            this.display.Dock = System.Windows.Forms.DockStyle.Fill;
            this.display.Margin = new System.Windows.Forms.Padding(10);
            this.display.Name = "display";
            this.display.TabIndex = 0;
            // 
            // keypad
            // 
            this.keypad.ColumnCount = 3;
            this.keypad.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33F));
            this.keypad.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33F));
            this.keypad.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33F));
            this.keypad.Controls.Add(this.upButton, 1, 0);
            this.keypad.Controls.Add(this.leftButton, 0, 1);
            this.keypad.Controls.Add(this.enterButton, 1, 1);
            this.keypad.Controls.Add(this.rightButton, 2, 1);
            this.keypad.Controls.Add(this.escapeButton, 0, 2);
            this.keypad.Controls.Add(this.downButton, 1, 2);
            this.keypad.Dock = System.Windows.Forms.DockStyle.Fill;
            this.keypad.Font = new System.Drawing.Font("Segoe UI Symbol", 18F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.keypad.Name = "keypad";
            this.keypad.RowCount = 3;
            this.keypad.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 33.33F));
            this.keypad.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 33.33F));
            this.keypad.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 33.33F));
            this.keypad.TabIndex = 1;
            // 
            // upButton
            // 
            this.upButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.upButton.Name = "upButton";
            this.upButton.Tag = Norvator.BC1gui.UI.Controls.BC1Control.Key.Up;
            this.upButton.Text = "▲";
            this.upButton.Click += new System.EventHandler(this.key_Click);
            // 
            // leftButton
            // 
            this.leftButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.leftButton.Name = "leftButton";
            this.leftButton.Tag = Norvator.BC1gui.UI.Controls.BC1Control.Key.Left;
            this.leftButton.Text = "◀";
            this.leftButton.Click += new System.EventHandler(this.key_Click);
            // 
            // enterButton
            // 
            this.enterButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.enterButton.Name = "enterButton";
            this.enterButton.Tag = Norvator.BC1gui.UI.Controls.BC1Control.Key.Enter;
            this.enterButton.Text = "ENTER";
            this.enterButton.Click += new System.EventHandler(this.key_Click);
            // 
            // rightButton
            // 
            this.rightButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rightButton.Name = "rightButton";
            this.rightButton.Tag = Norvator.BC1gui.UI.Controls.BC1Control.Key.Right;
            this.rightButton.Text = "▶";
            this.rightButton.Click += new System.EventHandler(this.key_Click);
            // 
            // escapeButton
            // 
            this.escapeButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.escapeButton.Name = "escapeButton";
            this.escapeButton.Tag = Norvator.BC1gui.UI.Controls.BC1Control.Key.Escape;
            this.escapeButton.Text = "ESC";
            this.escapeButton.Click += new System.EventHandler(this.key_Click);
            // 
            // downButton
            // 
            this.downButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.downButton.Name = "downButton";
            this.downButton.Tag = Norvator.BC1gui.UI.Controls.BC1Control.Key.Down;
            this.downButton.Text = "▼";
            this.downButton.Click += new System.EventHandler(this.key_Click);
            // 
            // rightTable
            // 
            this.rightTable.ColumnCount = 1;
            this.rightTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.rightTable.Controls.Add(this.statusLabel, 0, 0);
            this.rightTable.Controls.Add(this.unitList, 0, 1);
            this.rightTable.Controls.Add(this.linkButtons, 0, 2);
            this.rightTable.Controls.Add(this.highPowerCheckBox, 0, 3);
            this.rightTable.Controls.Add(this.engineButtons, 0, 4);
            this.rightTable.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rightTable.Font = new System.Drawing.Font("Segoe UI", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rightTable.Name = "rightTable";
            this.rightTable.RowCount = 5;
            this.rightTable.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 12F));
            this.rightTable.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 38F));
            this.rightTable.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 15F));
            this.rightTable.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 10F));
            this.rightTable.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.rightTable.TabIndex = 1;
            // 
            // statusLabel
            // 
            this.statusLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.statusLabel.Name = "statusLabel";
            this.statusLabel.Text = "No radio";
            this.statusLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // unitList
            // 
            this.unitList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.unitList.IntegralHeight = false;
            this.unitList.Name = "unitList";
            this.unitList.TabIndex = 0;
            this.unitList.SelectedIndexChanged += new System.EventHandler(this.unitList_SelectedIndexChanged);
            // 
            // linkButtons
            // 
            this.linkButtons.ColumnCount = 3;
            this.linkButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33F));
            this.linkButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33F));
            this.linkButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33F));
            this.linkButtons.Controls.Add(this.searchButton, 0, 0);
            this.linkButtons.Controls.Add(this.connectButton, 1, 0);
            this.linkButtons.Controls.Add(this.disconnectButton, 2, 0);
            this.linkButtons.Dock = System.Windows.Forms.DockStyle.Fill;
            this.linkButtons.Margin = new System.Windows.Forms.Padding(0);
            this.linkButtons.Name = "linkButtons";
            this.linkButtons.RowCount = 1;
            this.linkButtons.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.linkButtons.TabIndex = 1;
            // 
            // searchButton
            // 
            this.searchButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.searchButton.Name = "searchButton";
            this.searchButton.Text = "Search";
            this.searchButton.Click += new System.EventHandler(this.searchButton_Click);
            // 
            // connectButton
            // 
            this.connectButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.connectButton.Name = "connectButton";
            this.connectButton.Text = "Connect";
            this.connectButton.Click += new System.EventHandler(this.connectButton_Click);
            // 
            // disconnectButton
            // 
            this.disconnectButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.disconnectButton.Name = "disconnectButton";
            this.disconnectButton.Text = "Disconnect";
            this.disconnectButton.Click += new System.EventHandler(this.disconnectButton_Click);
            // 
            // highPowerCheckBox
            // 
            this.highPowerCheckBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.highPowerCheckBox.Name = "highPowerCheckBox";
            this.highPowerCheckBox.Text = "High power";
            // 
            // engineButtons
            // 
            this.engineButtons.ColumnCount = 2;
            this.engineButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.engineButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.engineButtons.Controls.Add(this.stopButton, 0, 0);
            this.engineButtons.Controls.Add(this.idleButton, 1, 0);
            this.engineButtons.Dock = System.Windows.Forms.DockStyle.Fill;
            this.engineButtons.Font = new System.Drawing.Font("Segoe UI", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.engineButtons.Margin = new System.Windows.Forms.Padding(0);
            this.engineButtons.Name = "engineButtons";
            this.engineButtons.RowCount = 1;
            this.engineButtons.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.engineButtons.TabIndex = 2;
            // 
            // stopButton
            // 
            this.stopButton.BackColor = System.Drawing.Color.Red;
            this.stopButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.stopButton.ForeColor = System.Drawing.Color.White;
            this.stopButton.Name = "stopButton";
            this.stopButton.Text = "ALL STOP";
            this.stopButton.UseVisualStyleBackColor = false;
            this.stopButton.Click += new System.EventHandler(this.stopButton_Click);
            // 
            // idleButton
            // 
            this.idleButton.BackColor = System.Drawing.Color.Gold;
            this.idleButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.idleButton.Name = "idleButton";
            this.idleButton.Text = "ALL IDLE";
            this.idleButton.UseVisualStyleBackColor = false;
            this.idleButton.Click += new System.EventHandler(this.idleButton_Click);
            // 
            // linkTimer
            // 
            this.linkTimer.Interval = 500;
            this.linkTimer.Tick += new System.EventHandler(this.linkTimer_Tick);
            // 
            // BC1Control
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.rootTable);
            this.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "BC1Control";
            this.Size = new System.Drawing.Size(1064, 540);
            this.engineButtons.ResumeLayout(false);
            this.linkButtons.ResumeLayout(false);
            this.keypad.ResumeLayout(false);
            this.rightTable.ResumeLayout(false);
            this.leftTable.ResumeLayout(false);
            this.rootTable.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
