using System.Drawing;

namespace Norvator.Common.Utils
{
    public static class ColorHelper
    {
        /// <summary>
        /// Text that ColorTranslator.FromHtml reads back to the same colour. Named colours keep
        /// their name ("Transparent", "Red"), so they come back equal; other colours give
        /// "#RRGGBB", or "#AARRGGBB" when not fully opaque. Empty gives "".
        /// </summary>
        public static string ToHexValue(this Color color)
        {
            if (color.IsNamedColor || color.IsEmpty)
            {
                return ColorTranslator.ToHtml(color);
            }

            if (color.A == 255)
            {
                return string.Format("#{0:X2}{1:X2}{2:X2}", color.R, color.G, color.B);
            }

            return string.Format("#{0:X2}{1:X2}{2:X2}{3:X2}", color.A, color.R, color.G, color.B);
        }

        /// <summary>
        /// Factor from -1 (black) through 0 (unchanged) to 1 (white); a negative factor scales
        /// each channel towards 0, a positive one moves it towards 255. Alpha is kept.
        /// </summary>
        public static Color ChangeBrightness(Color color, float factor)
        {
            float red = color.R;
            float green = color.G;
            float blue = color.B;

            if (factor < 0)
            {
                factor = 1 + factor;
                red *= factor;
                green *= factor;
                blue *= factor;
            }
            else
            {
                red += (255 - red) * factor;
                green += (255 - green) * factor;
                blue += (255 - blue) * factor;
            }

            return Color.FromArgb(color.A, (int)red, (int)green, (int)blue);
        }
    }
}
