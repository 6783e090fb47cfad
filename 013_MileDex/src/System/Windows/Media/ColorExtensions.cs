/*
 * Converts colors to hex text, inverts their channels, packs them to and from a 32-bit ARGB
 * integer, and brightens or darkens them. IsLight and the brush helpers build on ComputeLuminance,
 * which weighs the three color channels into one brightness from 0 to 255.
 */
using System.Globalization;

namespace System.Windows.Media
{
    public static class ColorExtensions
    {
        /// <summary>
        /// Luminance above this counts as light. White (255) is light, and pure green (about 182.4)
        /// is not.
        /// </summary>
        private const double DarkLightThreshHold = 211;

        /// <summary>
        /// Writes two uppercase hex digits per channel in invariant culture. A 128, R 255, G 0, B
        /// 16 gives #FF0010, or #80FF0010 when alpha is put first.
        /// </summary>
        public static string AsHexString(this Color color, bool includeAlpha = false)
        {
            if (includeAlpha)
                return string.Format(CultureInfo.InvariantCulture, "#{0:X2}{1:X2}{2:X2}{3:X2}", color.A, color.R, color.G, color.B);

            return string.Format(CultureInfo.InvariantCulture, "#{0:X2}{1:X2}{2:X2}", color.R, color.G, color.B);
        }

        public static Color Invert(this Color color)
        {
            // XOR with 0xFF gives 255 minus each color channel, so (10, 200, 255) becomes (245,
            // 55, 0) and alpha is kept.
            return Color.FromArgb(color.A, ((byte)(color.R ^ 0xFF)), ((byte)(color.G ^ 0xFF)), ((byte)(color.B ^ 0xFF)));
        }

        public static int ToInteger(this Color color)
        {
            // Alpha takes the top byte, so an alpha of 128 or more makes the result negative, and
            // ToColor still unpacks it byte by byte.
            return (color.A << 24) | (color.R << 16) | (color.G << 8) | color.B;
        }

        /// <summary>
        /// The color of a packed ARGB value, the inverse of ToInteger.
        /// </summary>
        public static Color ToColor(this int argb)
        {
            return Color.FromArgb((byte)(argb >> 24), (byte)(argb >> 16), (byte)(argb >> 8), (byte)argb);
        }

        public static bool IsLight(this Color color)
        {
            return color.ComputeLuminance() > DarkLightThreshHold;
        }

        /// <summary>
        /// A positive shift is applied only to channels below 255 minus the shift. Channels at or
        /// above that stay as they are rather than being clamped. With shift 40, 200 becomes 240
        /// and 215 stays 215. A negative shift stops at 0. Alpha is kept.
        /// </summary>
        public static Color ShiftColor(this Color originalColor, int shiftColorValue)
        {
            // Shifts beyond ±255 are cut to ±255. At 255 no channel is below the limit of 0, so
            // nothing brightens, and at -255 every channel drops to 0.
            if (shiftColorValue > 255)
                shiftColorValue = 255;
            if (shiftColorValue < -255)
                shiftColorValue = -255;

            int a = originalColor.A;
            int r = originalColor.R;
            int g = originalColor.G;
            int b = originalColor.B;

            if (shiftColorValue < 0)
            {
                r = Math.Max(0, r + shiftColorValue);
                g = Math.Max(0, g + shiftColorValue);
                b = Math.Max(0, b + shiftColorValue);
            }
            else if (shiftColorValue > 0)
            {
                var maxToShift = (255 - shiftColorValue);
                if (r < maxToShift)
                    r += shiftColorValue;
                if (g < maxToShift)
                    g += shiftColorValue;
                if (b < maxToShift)
                    b += shiftColorValue;
            }

            return Color.FromArgb(Convert.ToByte(a), Convert.ToByte(r), Convert.ToByte(g), Convert.ToByte(b));
        }

        public static double ComputeLuminance(this Color color)
        {
            int r = color.R;
            int g = color.G;
            int b = color.B;
            // The weights sum to 1, so the result stays within 0 to 255, and green counts the
            // most.
            return (0.2126 * r) + (0.7152 * g) + (0.0722 * b);
        }
    }
}
