using System;
using System.Windows.Forms;

namespace Norvator.Common.Utils
{
    public static class ComboBoxHelper
    {
        /// <summary>
        /// Wide enough for the widest item text, plus a scroll bar when the list scrolls; never
        /// narrower than the box itself.
        /// </summary>
        public static int DropDownWidth(ComboBox box)
        {
            int width = 0;
            foreach (object item in box.Items)
            {
                width = Math.Max(width, TextRenderer.MeasureText(box.GetItemText(item), box.Font).Width);
            }

            if (box.Items.Count > box.MaxDropDownItems)
            {
                width += SystemInformation.VerticalScrollBarWidth;
            }

            return Math.Max(width, box.Width);
        }
    }
}
