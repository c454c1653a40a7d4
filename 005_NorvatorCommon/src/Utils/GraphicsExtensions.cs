/*
 * Draws a string stretched to fill a rectangle by scaling the graphics transform rather than
 * choosing a font size.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Norvator.Common.Utils
{
    public static class GraphicsExtensions
    {
        public static void DrawStringInRectantangle(this System.Drawing.Graphics g, string text, Font font, Brush brush, RectangleF layoutRectangle)
        {
            // Saving first lets Restore undo the translate and scale, so later drawing on g is
            // unaffected.
            var state = g.Save();
            var size = g.MeasureString(text, font);

            g.TranslateTransform(layoutRectangle.Left, layoutRectangle.Top);
            // For example, text measuring 50 by 10 in a 100 by 40 rectangle is scaled 2 times
            // across and 4 times down.
            g.ScaleTransform(layoutRectangle.Width / size.Width, layoutRectangle.Height / size.Height);

            g.DrawString(text, font, brush, PointF.Empty);

            g.Restore(state);
        }
    }
}
