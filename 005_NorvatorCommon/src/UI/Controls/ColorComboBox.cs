using System.Drawing;
using System.Windows.Forms;

namespace Norvator.Common.UI.Controls
{
    /// <summary>
    /// Owner-drawn drop-down (set DrawMode to OwnerDrawFixed): an IColor item is drawn with a swatch
    /// of its colour before its text, any other item with its text alone.
    /// </summary>
    public class ColorComboBox : ComboBox
    {
        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            e.DrawBackground();

            if (e.Index >= 0 && e.Index < Items.Count)
            {
                object item = Items[e.Index];
                Rectangle textBounds = e.Bounds;

                if (item is IColor colored)
                {
                    int size = e.Bounds.Height - 6;
                    var swatch = new Rectangle(e.Bounds.X + 3, e.Bounds.Y + 3, size, size);
                    using (var brush = new SolidBrush(colored.Color))
                    {
                        e.Graphics.FillRectangle(brush, swatch);
                    }
                    e.Graphics.DrawRectangle(SystemPens.WindowText, swatch);
                    textBounds = new Rectangle(swatch.Right + 6, e.Bounds.Y, e.Bounds.Right - swatch.Right - 6, e.Bounds.Height);
                }

                TextRenderer.DrawText(e.Graphics, GetItemText(item), Font, textBounds, e.ForeColor,
                    TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
            }

            e.DrawFocusRectangle();
            base.OnDrawItem(e);
        }
    }
}
