using System.Drawing;
using System.Windows.Forms;

namespace Norvator.Common.UI.Forms
{
    /// <summary>
    /// TabControl without a tab strip or border: the pages fill the whole control and are switched
    /// through SelectedIndex or SelectedTab only.
    /// </summary>
    public class BorderlessTabControl : TabControl
    {
        /// <summary>
        /// The pages are laid out in this rectangle, so giving them the full client area leaves no
        /// room for the strip or the border. The designer keeps the normal view.
        /// </summary>
        public override Rectangle DisplayRectangle
        {
            get
            {
                if (DesignMode)
                {
                    return base.DisplayRectangle;
                }
                return new Rectangle(0, 0, Width, Height);
            }
        }
    }
}
