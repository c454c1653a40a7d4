using System.Windows.Forms;

namespace Norvator.BC1gui.Diagnostics
{
    partial class DebugWindow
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

        private Label logFileLabel;
        private SplitContainer split;
        internal ListBox logList;
        private PropertyGrid radioGrid;
        private Timer refreshTimer;

        /// <summary>
        /// Designer support - do not modify the following method content
        /// with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.logFileLabel = new System.Windows.Forms.Label();
            this.split = new System.Windows.Forms.SplitContainer();
            this.logList = new System.Windows.Forms.ListBox();
            this.radioGrid = new System.Windows.Forms.PropertyGrid();
            this.refreshTimer = new System.Windows.Forms.Timer(this.components);
            this.split.Panel1.SuspendLayout();
            this.split.Panel2.SuspendLayout();
            this.split.SuspendLayout();
            this.SuspendLayout();
            // 
            // logFileLabel
            // 
            this.logFileLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this.logFileLabel.Name = "logFileLabel";
            this.logFileLabel.Size = new System.Drawing.Size(984, 24);
            this.logFileLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // split
            // 
            this.split.Dock = System.Windows.Forms.DockStyle.Fill;
            this.split.Name = "split";
            this.split.Panel1.Controls.Add(this.logList);
            this.split.Panel2.Controls.Add(this.radioGrid);
            this.split.Size = new System.Drawing.Size(984, 537);
            this.split.SplitterDistance = 640;
            this.split.TabIndex = 0;
            // 
            // logList
            // 
            this.logList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.logList.Font = new System.Drawing.Font("Consolas", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.logList.HorizontalScrollbar = true;
            this.logList.IntegralHeight = false;
            this.logList.Name = "logList";
            this.logList.TabIndex = 0;
            // 
            // radioGrid
            // 
            this.radioGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.radioGrid.HelpVisible = false;
            this.radioGrid.Name = "radioGrid";
            this.radioGrid.TabIndex = 0;
            this.radioGrid.ToolbarVisible = false;
            // 
            // refreshTimer
            // 
            this.refreshTimer.Interval = 1000;
            this.refreshTimer.Tick += new System.EventHandler(this.refreshTimer_Tick);
            // 
            // DebugWindow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(984, 561);
            this.Controls.Add(this.split);
            this.Controls.Add(this.logFileLabel);
            this.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "DebugWindow";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Diagnostics";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DebugWindow_FormClosing);
            this.Load += new System.EventHandler(this.DebugWindow_Load);
            this.split.Panel1.ResumeLayout(false);
            this.split.Panel2.ResumeLayout(false);
            this.split.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
