using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Norvator.Common;
using Norvator.Common.Comm;

namespace Norvator.RadioCheck.UI.Controls
{
    partial class SignalStrengthChart
    {
        private RadioItem item;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public DisplayValue ShowValue { get; set; }

        public SignalStrengthChart()
        {
            InitializeComponent();
            Common.Utils.AppHelper.SetDoubleBuffered(this);
        }

        public void Attach(RadioItem item)
        {
            if (this.item != item)
            {
                this.item = item;
            }
            
            this.Invalidate();
        }

        protected override void OnPaint(PaintEventArgs pe)
        {
            base.OnPaint(pe);

            //draw in design mode
            if (this.DesignMode)
            {
                pe.Graphics.Clear(SystemColors.WindowText);
                pe.Graphics.DrawString(this.Name, SystemFonts.DefaultFont,
                    SystemBrushes.Window, new PointF(10, 10));
                return; //no regular paint
            }

            //can't paint without an item to visualize
            if (item == null)
            {
                return;
            }

            var clip = this.ClientRectangle;
            var gfx = pe.Graphics;

            //clear
            gfx.Clear(this.BackColor);

            float pixelsPerDataPoint = clip.Width / 100f;
            int index = 0;
            var node = item.History.First;

            if (node == null)
            {
                return; //nothing to draw
            }

            using (Brush normalBrush = new SolidBrush(this.ForeColor))
            using (Brush cableIssueBrush = new HatchBrush(HatchStyle.WideDownwardDiagonal, Color.Red, this.BackColor))
            {
                while (node != null)
                {
                    DrawBar(index, node.Value, gfx, pixelsPerDataPoint, clip, normalBrush, cableIssueBrush);

                    node = node.Next;
                    index++;
                }
            }
        }

        private void DrawBar(int index, RadioItemHistory value, Graphics g, float pixelsPerDataPoint,
            Rectangle chartBounds, Brush normalBrush, Brush cableIssueBrush)
        {
            float strength = 0f;

            if (ShowValue == DisplayValue.TX)
            {
                strength = value.TX;
            }
            else if (ShowValue == DisplayValue.RX)
            {
                strength = value.RX;
            }

            float bartop = (strength / 255f) * chartBounds.Height;

            float barright = chartBounds.Right - (index * pixelsPerDataPoint);
            float barleft = barright - pixelsPerDataPoint;

            if (value.CableIssue)
            {
                g.FillRectangle(cableIssueBrush, RectangleF.FromLTRB(barleft, bartop, barright, chartBounds.Bottom));
                return; //don't draw a normal bar when there's a cable issue
            }
            
            g.FillRectangle(normalBrush, RectangleF.FromLTRB(barleft, bartop, barright, chartBounds.Bottom));
        }
        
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
            this.components = new System.ComponentModel.Container();
        }

        #endregion
    }
}
