/*
 * Lays out a read-only summary: one top-down column per enabled pump, headed by the pump's name
 * and followed by a ValueLabel for each point marked for the summary. Populate rebuilds all
 * columns from the pump collection and then themes them. ApplyTheme colours the columns and the
 * name labels directly and passes the theme to every child that themes itself.
 */
using Norvator.Common.Data;
using Norvator.Common.UI.Themes;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Norvator.BC2gui.UI.Controls
{
    /// <summary>
    /// The summary view: one column per enabled pump with the values marked ShowInSummary.
    /// </summary>
    public class SummaryDetailControl : BaseControl
    {
        private FlowLayoutPanel columnsPanel;

        public SummaryDetailControl()
        {
            InitializeComponent();
        }

        public void Populate(PumpCollection p)
        {
            // Old columns are removed before rebuilding, so calling Populate again does not
            // duplicate them.
            columnsPanel.Controls.Clear();

            foreach (Pump pump in p.Pumps.Where(x => x.Enabled))
            {
                var points = pump.AllDataPoints.Where(x => x.ShowInSummary).ToList();
                // An enabled pump with no summary points gets no column at all, not even its name.
                if (points.Count == 0)
                    continue;

                FlowLayoutPanel column = new FlowLayoutPanel
                {
                    AutoSize = true,
                    FlowDirection = FlowDirection.TopDown,
                    WrapContents = false,
                    Margin = new Padding(0, 0, 20, 0)
                };
                column.Controls.Add(new Label
                {
                    AutoSize = true,
                    Font = new Font("Segoe UI", 12F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0))),
                    Margin = new Padding(0, 0, 0, 6),
                    Text = pump.Name
                });
                foreach (DataPoint dp in points)
                {
                    column.Controls.Add(new ValueLabel(dp, pump) { Margin = new Padding(0, 0, 0, 4) });
                }
                columnsPanel.Controls.Add(column);
            }

            // The designer starts it disabled; the labels would draw greyed.
            Enabled = true;
            ApplyTheme(ThemeCollection.CurrentTheme);
        }

        public override void ApplyTheme(Theme theme)
        {
            if (ThemeExempt)
                return;

            // The base pass runs first; the loop then sets the column backgrounds and the colours
            // of each column's items.
            base.ApplyTheme(theme);
            foreach (Control column in columnsPanel.Controls)
            {
                column.BackColor = theme.BackColor;
                foreach (Control item in column.Controls)
                {
                    // Value labels theme themselves; only the plain name label gets the foreground
                    // colour here.
                    if (item is IThemeable themeable)
                        themeable.ApplyTheme(theme);
                    else
                        item.ForeColor = theme.ForeColor;
                }
            }
        }

        private void InitializeComponent()
        {
            this.columnsPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.SuspendLayout();
            // 
            // columnsPanel
            // 
            this.columnsPanel.AutoScroll = true;
            this.columnsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.columnsPanel.Name = "columnsPanel";
            this.columnsPanel.Padding = new System.Windows.Forms.Padding(12);
            this.columnsPanel.TabIndex = 0;
            // 
            // SummaryDetailControl
            // 
            this.Controls.Add(this.columnsPanel);
            this.Name = "SummaryDetailControl";
            this.Size = new System.Drawing.Size(313, 370);
            this.ResumeLayout(false);
        }
    }
}
