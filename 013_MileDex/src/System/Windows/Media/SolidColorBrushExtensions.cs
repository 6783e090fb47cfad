/*
 * Wraps the color helpers for brushes, each working on the brush's Color. Invert copies opacity
 * onto its result. ShiftColor and AutoShiftOppositeLightDarkColor return a new unfrozen brush at
 * default opacity.
 */
using MileDex;

namespace System.Windows.Media
{
    public static class SolidColorBrushExtensions
    {
        public static string ColorAsHexString(this SolidColorBrush brush)
        {
            return brush.Color.AsHexString();
        }

        public static SolidColorBrush Invert(this SolidColorBrush brush, bool freeze = false)
        {
            var color = brush.Color;

            double opacity = brush.Opacity;

            var invertedColor = Color.FromArgb(color.A, ((byte)(color.R ^ 0xFF)),
                                               ((byte)(color.G ^ 0xFF)),
                                               ((byte)(color.B ^ 0xFF)));
            // Without freeze a new mutable brush is returned. With freeze, the color and opacity
            // are passed to SysUtils.CreateFrozenSolidColorBrush.
            if (!freeze)
            {
                return new SolidColorBrush(invertedColor) { Opacity = opacity };
            }

            return SysUtils.CreateFrozenSolidColorBrush(invertedColor, opacity);
        }

        public static Brush AutoShiftOppositeLightDarkColor(this SolidColorBrush solidColorBrush, int shiftColorValue)
        {
            // Light brushes are darkened and dark ones brightened. White with 40 becomes (215,
            // 215, 215), and black with 40 becomes (40, 40, 40).
            int inverseShiftValue = solidColorBrush.IsLight() ? -shiftColorValue : shiftColorValue;
            return solidColorBrush.ShiftColor(inverseShiftValue);
        }

        public static bool IsLight(this SolidColorBrush solidColorBrush)
        {
            return solidColorBrush.Color.IsLight();
        }

        public static SolidColorBrush ShiftColor(this SolidColorBrush solidColorBrush, int shiftColorValue)
        {
            return new SolidColorBrush(solidColorBrush.Color.ShiftColor(shiftColorValue));
        }

        public static double ComputeLuminance(this SolidColorBrush solidColorBrush)
        {
            return solidColorBrush.Color.ComputeLuminance();
        }

        public static SolidColorBrush CloneFrozen(this SolidColorBrush solidColorBrush)
        {
            var newColor = solidColorBrush.Clone();
            // A clone that cannot be frozen is returned unfrozen instead of throwing.
            if (newColor.CanFreeze)
            {
                newColor.Freeze();
            }
            return newColor;
        }
    }
}
