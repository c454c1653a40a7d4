using System.Drawing;
using System.Windows.Forms;

namespace Norvator.Common.UI.Forms
{
    /// <summary>
    /// Shows any control as a drop-down, like a context menu. It closes on a click outside or
    /// through Close().
    /// </summary>
    public class CustomContextContainer : ToolStripDropDown
    {
        private Control content;
        private ToolStripControlHost host;

        public CustomContextContainer(Control content)
        {
            this.content = content;
            host = new ToolStripControlHost(content)
            {
                AutoSize = false,
                ControlAlign = ContentAlignment.TopLeft,
                Margin = Padding.Empty,
                Padding = Padding.Empty
            };
            AutoSize = false;
            Padding = Padding.Empty;
            Items.Add(host);
        }

        /// <summary>
        /// Opens below the anchor, right edges aligned. An auto-sized content is measured now, since
        /// its visible items may have changed since the last time.
        /// </summary>
        public void Show(Control anchor)
        {
            host.Size = content.AutoSize ? content.PreferredSize : content.Size;
            Size = host.Size;
            Show(anchor, new Point(anchor.Width - Width, anchor.Height));
        }
    }
}
