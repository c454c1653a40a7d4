using System.Windows.Forms;

using Norvator.BC1gui.UI.Controls;

namespace Norvator.BC1gui.UI
{
    partial class MainForm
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

        private BC1Control bC1Control1;
        private Panel panel1;
        private Button actions;
        private MessageLabel messageLabel1;

        /// <summary>
        /// Designer support - do not modify the following method content
        /// with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.panel1 = new System.Windows.Forms.Panel();
            this.bC1Control1 = new Norvator.BC1gui.UI.Controls.BC1Control();
            this.actions = new System.Windows.Forms.Button();
            this.messageLabel1 = new Norvator.BC1gui.UI.Controls.MessageLabel();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.SystemColors.Control;
            this.panel1.Font = new System.Drawing.Font("Consolas", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.panel1.Location = new System.Drawing.Point(252, 139);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(114, 40);
            this.panel1.TabIndex = 11;
            this.panel1.Visible = false;
            // 
            // bC1Control1
            // 
            this.bC1Control1.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.bC1Control1.BackColor = System.Drawing.SystemColors.Control;
            this.bC1Control1.Location = new System.Drawing.Point(8, 89);
            this.bC1Control1.Margin = new System.Windows.Forms.Padding(10);
            this.bC1Control1.Name = "bC1Control1";
            this.bC1Control1.Size = new System.Drawing.Size(1064, 540);
            this.bC1Control1.TabIndex = 10;
            this.bC1Control1.Visible = false;
            // 
            // actions
            // 
            this.actions.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.actions.Font = new System.Drawing.Font("Segoe UI Symbol", 26.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.actions.Location = new System.Drawing.Point(996, 9);
            this.actions.Margin = new System.Windows.Forms.Padding(0);
            this.actions.Name = "actions";
            this.actions.Size = new System.Drawing.Size(76, 70);
            this.actions.TabIndex = 12;
            this.actions.Text = "☰";
            this.actions.UseVisualStyleBackColor = true;
            this.actions.Click += new System.EventHandler(this.actions_Click);
            // 
            // messageLabel1
            // 
            this.messageLabel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.messageLabel1.Location = new System.Drawing.Point(232, 12);
            this.messageLabel1.Name = "messageLabel1";
            this.messageLabel1.Size = new System.Drawing.Size(610, 62);
            this.messageLabel1.TabIndex = 13;
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.ClientSize = new System.Drawing.Size(1081, 693);
            this.Controls.Add(this.messageLabel1);
            this.Controls.Add(this.actions);
            this.Controls.Add(this.bC1Control1);
            this.Controls.Add(this.panel1);
            this.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Form1";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
            this.Shown += new System.EventHandler(this.MainForm_Shown);
            this.SizeChanged += new System.EventHandler(this.MainForm_SizeChanged);
            this.ResumeLayout(false);
        }
    }
}
