using Norvator.Common.Data;
using Norvator.Common.UI.Controls;
using Norvator.Common.UI.Themes;
using System.Windows.Forms;

namespace Norvator.BC2gui.UI.Controls
{
    /// <summary>
    /// The left column of the main screen: a drag-scrolled list of pump tiles, headed by the
    /// summary tile when there is one. Exactly one tile is selected; the first one added starts
    /// selected.
    /// </summary>
    public class PumpControlList : BaseControl
    {
        private TouchFlowLayoutPanel flowPanel;

        /// <summary>
        /// Raised only for the tile that became selected, never for the one deselected.
        /// </summary>
        public event Selected OnSelected = delegate { };

        public PumpControlList()
        {
            InitializeComponent();
        }

        public void SubscribeToEvents(MouseFilter filter)
        {
            flowPanel.SubscribeToEvents(filter);
        }

        public void AddSummary(PumpCollection pumps)
        {
            SummaryControl summary = new SummaryControl();
            summary.OnSelected += Tile_OnSelected;
            AddTile(summary);
        }

        public void AddPump(Pump p)
        {
            PumpControl tile = new PumpControl(p);
            tile.OnSelected += Tile_OnSelected;
            AddTile(tile);
        }

        private void AddTile(Control tile)
        {
            if (tile is IThemeable themeable)
                themeable.ApplyTheme(ThemeCollection.CurrentTheme);

            flowPanel.Controls.Add(tile);

            if (flowPanel.Controls.Count == 1)
            {
                if (tile is PumpControl pump)
                    pump.Selected = true;
                else if (tile is SummaryControl summary)
                    summary.Selected = true;
            }
        }

        private void Tile_OnSelected(object sender, PumpSelectedEventArgs e)
        {
            if ((sender is PumpControl pump && pump.Selected) || (sender is SummaryControl summary && summary.Selected))
            {
                OnSelected(sender, e);
            }
        }

        /// <summary>
        /// Gives every tile the width of the widest one, or of the list if that is wider, and sizes
        /// the list to fit, since the detail view is placed at the list's right edge.
        /// </summary>
        public void FixWidths()
        {
            int width = Width - flowPanel.Padding.Horizontal;
            foreach (Control tile in flowPanel.Controls)
            {
                if (tile.Width > width)
                    width = tile.Width;
            }

            foreach (Control tile in flowPanel.Controls)
            {
                tile.Width = width;
            }

            Width = width + flowPanel.Padding.Horizontal;
        }

        public override void ApplyTheme(Theme theme)
        {
            base.ApplyTheme(theme);

            foreach (Control tile in flowPanel.Controls)
            {
                if (tile is IThemeable themeable)
                    themeable.ApplyTheme(theme);
            }
        }

        private void InitializeComponent()
        {
            this.flowPanel = new Norvator.Common.UI.Controls.TouchFlowLayoutPanel();
            this.SuspendLayout();
            // 
            // flowPanel
            // 
            this.flowPanel.BackColor = System.Drawing.Color.Transparent;
            this.flowPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowPanel.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.flowPanel.Margin = new System.Windows.Forms.Padding(0);
            this.flowPanel.Name = "flowPanel";
            this.flowPanel.TabIndex = 0;
            this.flowPanel.WrapContents = false;
            // 
            // PumpControlList
            // 
            this.Controls.Add(this.flowPanel);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "PumpControlList";
            this.Size = new System.Drawing.Size(177, 747);
            this.ResumeLayout(false);
        }
    }
}
