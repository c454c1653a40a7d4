/*
 * Shows a bold "SUMMARY" tile that can be selected in place of a pump. A click deselects each
 * PumpControl among its siblings and then selects itself, unless the parent TouchFlowLayoutPanel
 * is touch-scrolling. Each real change of Selected recolours the tile and raises OnSelected with
 * no pump and Summary set to true.
 */
using Norvator.Common.UI.Controls;
using Norvator.Common.UI.Themes;
using System.Drawing;
using System.Windows.Forms;

namespace Norvator.BC2gui.UI.Controls
{
    /// <summary>
    /// The summary tile at the top of the pump list; selecting it shows the summary instead of a
    /// pump.
    /// </summary>
    public class SummaryControl : BaseControl, IClickable
    {
        private bool selected;
        private Label summaryLabel;

        /// <summary>
        /// An empty default handler lets OnSelected be raised without a null check.
        /// </summary>
        public event Selected OnSelected = delegate { };

        public SummaryControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Like PumpControl, a real change re-themes and raises OnSelected, for deselection too.
        /// </summary>
        public bool Selected
        {
            get
            {
                return selected;
            }
            set
            {
                // Assigning the current value again does nothing, so there is no duplicate event
                // or repaint.
                if (selected != value)
                {
                    selected = value;

                    ApplyTheme(ThemeCollection.CurrentTheme);

                    OnSelected(this, new PumpSelectedEventArgs(null, true));
                }
            }
        }

        public void ControlClicked()
        {
            // A touch that scrolled the list does not count as a click.
            if ((Parent is TouchFlowLayoutPanel tflp) && tflp.DoTouchScroll)
                return;
            // Parent must be set here, and clicking an already selected tile changes nothing.
            if (!Selected)
            {
                foreach (Control child in Parent.Controls)
                {
                    if (child is PumpControl pump)
                        pump.Selected = false;
                }
                Selected = true;
            }
        }

        public override void ApplyTheme(Theme theme)
        {
            // An exempt tile keeps whatever colours it already has.
            if (ThemeExempt)
                return;

            if (Selected)
            {
                ForeColor = theme.SidebarHeaderSelectedForeColor;
                BackColor = theme.SidebarHeaderSelectedBackColor;
            }
            else
            {
                ForeColor = theme.StatusForeColor;
                BackColor = theme.StatusBackColor;
            }
        }

        private void InitializeComponent()
        {
            this.summaryLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // summaryLabel
            // 
            this.summaryLabel.BackColor = System.Drawing.Color.Transparent;
            this.summaryLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.summaryLabel.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.summaryLabel.Margin = new System.Windows.Forms.Padding(0);
            this.summaryLabel.Name = "summaryLabel";
            this.summaryLabel.Padding = new System.Windows.Forms.Padding(5, 5, 0, 5);
            this.summaryLabel.TabIndex = 0;
            this.summaryLabel.Text = "SUMMARY";
            this.summaryLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // SummaryControl
            // 
            this.Controls.Add(this.summaryLabel);
            this.Margin = new System.Windows.Forms.Padding(0, 0, 0, 12);
            this.Name = "SummaryControl";
            this.Size = new System.Drawing.Size(255, 57);
            this.ResumeLayout(false);
        }
    }
}
