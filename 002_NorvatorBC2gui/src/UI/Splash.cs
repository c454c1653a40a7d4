/*
 * A borderless splash form that shows the splash image and a status line fed by
 * Program.LoadingStatus. The constructor subscribes to Program's static status event and Dispose
 * unsubscribes, so the static event no longer holds or calls a disposed splash.
 */
using Norvator.BC2gui.Properties;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Norvator.BC2gui.UI
{
    public class Splash : Form
    {
        private bool disposed;

        public Splash()
        {
            InitializeComponent();

            Program.OnLoadingStatusTextChanged += Program_OnLoadingStatusTextChanged;
        }

        private void Program_OnLoadingStatusTextChanged(string value)
        {
            // The status event can be raised from any thread, so calls off the UI thread are
            // re-posted with BeginInvoke. The label then takes the current LoadingStatus, not the
            // passed value, so it shows the latest text.
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(() => { Program_OnLoadingStatusTextChanged(value); }));
                return;
            }
            this.LoadingMessage.Text = Program.LoadingStatus;
        }

        /// <summary>
        /// The form is sized to the image and centred. The label spans the full width 30 pixels
        /// above the bottom edge, and the picture box covers the whole form.
        /// </summary>
        private void Splash_Load(object sender, EventArgs e)
        {
            LoadingMessage.Left = 30;
            LoadingMessage.ForeColor = Color.White;
            LoadingMessage.BackColor = Color.Black;
            LoadingMessage.Text = "Starting...";

            BackgroundImage = Resources.Splash;
            this.Size = BackgroundImage.Size;
            this.CenterToScreen();
            LoadingMessage.Top = this.Height - 30;
            LoadingMessage.Width = this.Width;
            pictureBox1.Top = 0;
            pictureBox1.Left = 0;
            pictureBox1.Size = this.Size;
            pictureBox1.Image = Resources.Splash;
        }

        protected override void Dispose(bool disposing)
        {
            // The disposed flag limits the unsubscribe to one run if Dispose is called more than
            // once.
            if(disposing && !disposed)
            {
                Program.OnLoadingStatusTextChanged -= Program_OnLoadingStatusTextChanged;
                disposed = true;
            }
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
            this.pictureBox1 = new PictureBox();
            this.LoadingMessage = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBox1
            // 
            this.pictureBox1.Location = new System.Drawing.Point(74, 88);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(100, 50);
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            // 
            // LoadingMessage
            // 
            this.LoadingMessage.AutoSize = true;
            this.LoadingMessage.Location = new System.Drawing.Point(43, 222);
            this.LoadingMessage.Name = "LoadingMessage";
            this.LoadingMessage.Size = new System.Drawing.Size(45, 13);
            this.LoadingMessage.TabIndex = 1;
            this.LoadingMessage.Text = "Loading";
            // 
            // Splash
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(284, 261);
            this.Controls.Add(this.LoadingMessage);
            this.Controls.Add(this.pictureBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "Splash";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Splash";
            this.Load += new System.EventHandler(this.Splash_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.ComponentModel.IContainer components = null;
        private PictureBox pictureBox1;
        private Label LoadingMessage;

    }
}
