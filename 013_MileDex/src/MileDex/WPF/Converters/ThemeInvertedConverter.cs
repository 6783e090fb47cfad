using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using ActiproSoftware.Windows.Themes;

namespace MileDex.WPF.Converters
{
    /// <summary>
    /// Converts <see cref="SolidColorBrush"/> and <see cref="Color"/> Bindings by either normalizing them (Dark theme color correction) or leaving them unchanged otherwise.
    /// </summary>
    /// <remarks>
    /// Use e.g. on a <see cref="SolidColorBrush"/> binding within DalbelixViewColors, so ThemeInvertedConverter and something referencing a DalbelixViewColors can be merged in RessourceDictionaries without conflict (DynamicColorConverter does not support global themes https://forum.actiprosoftware.com/discussion/5820/wpf-colors-appearing-broken)<para/>
    /// Can also be used with <see cref="BitmapImage"/> data!
    /// </remarks>
    [ValueConversion(typeof(Color), typeof(Color))]
    [ValueConversion(typeof(SolidColorBrush), typeof(SolidColorBrush))]
    [ValueConversion(typeof(BitmapImage), typeof(ImageSource), ParameterType = typeof(string))]
    [ValueConversion(typeof(RenderTargetBitmap), typeof(ImageSource), ParameterType = typeof(string))]
    [MarkupExtensionReturnType(typeof(IValueConverter))]
    public class ThemeInvertedConverter : MarkupExtension, IValueConverter
    {
        /// <summary>
        /// Shared stateless instance.
        /// </summary>
        private static readonly ThemeInvertedConverter Converter = new ThemeInvertedConverter();


        #region Static

        /// <summary>
        /// Convenience method to get invert given <see cref="SolidColorBrush"/> when theme is dark, or simply return brush as is otherwise.
        /// </summary>
        public static SolidColorBrush GetConvertedBrush(SolidColorBrush brush, bool freeze = false)
        {
            // Any failure is logged and gives black, so callers always get a brush.
            try
            {
                var converter = new ThemeInvertedConverter();
                // Passes a null culture; Convert does not use it.
                var conversion = converter.Convert(brush, typeof(SolidColorBrush), null, null) as SolidColorBrush;
                if (freeze && conversion != null && conversion.CanFreeze)
                {
                    conversion.Freeze();
                }
                return conversion;
            }
            catch (Exception ex)
            {
                Logger.WriteError(ex);
                return Brushes.Black;
            }
        }

        #endregion


        #region Public Methods

        /// <summary>
        /// Unchanged in the designer, when there is no theme, and for any theme whose name does not
        /// contain "Dark".
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (WpfUtils.IsInDesignMode)
            {
                return value;
            }

            string currentTheme = ThemeManager.CurrentTheme;
            if (currentTheme == null)
            {
                return value;
            }
            if (!currentTheme.Contains("Dark")) // includes "LED Dark"
            {
                return value; // Only transform to dark theme
            }

            if (value == null)
            {
                // This converter is used on binding of toolbox item images to allow inverting them for dark theme. Initial value is null because binding source is not (yet) updated, so we skip this here.
                return null;
            }

            // RenderTargetBitmaps may (?) not be used directly for BitmapBackEffects, so convert here
            if (value is RenderTargetBitmap rtb)
            {
                // Converted first so the BitmapImage branch below handles both image types.
                value = rtb.ToBitmapImage();
            }

            BitmapImage bitmapImage = value as BitmapImage;
            if (bitmapImage != null)
            {
                // Images must bind to an ImageSource target. The optional parameter is a hex
                // colour passed to Invert.
                if (targetType != typeof(ImageSource))
                {
                    throw new InvalidOperationException();
                }

                Color? partnerColor = null;
                if (parameter != null)
                {
                    var partnerColorStr = (string) parameter;
                    partnerColor = partnerColorStr.ParseColorFromHex();
                }
                return bitmapImage.Invert(partnerColor);
            }

            if (value is Color)
            {
                if (targetType != typeof(Color))
                {
                    throw new InvalidOperationException();
                }
                return ((Color)value).Invert();
            }

            var brush = value as SolidColorBrush;
            if (brush != null)
            {
                if ((targetType != typeof(SolidColorBrush)) && (targetType != typeof(Brush)))
                {
                    throw new InvalidOperationException();
                }

                // The parameter is "true" or "false" and controls cloning. An unparsable value is
                // logged and TryParse leaves clone false.
                bool clone = true;
                if (parameter != null && !bool.TryParse((string)parameter, out clone))
                {
                    Logger.WriteError("Illegal parameter in ThemeInvertedConverter during SolidColorBrush inversion");
                }
                
                return brush.Invert(clone);
            }

            // Unsupported types pass through unchanged after an error is logged, instead of
            // throwing.
            Logger.WriteError("ThemeInvertedConverter does not work for Type '" + value.GetType().Name + "'.\nUse a Color, RenderTargetBitmap, BitmapImage or SolidColorBrush Binding instead!");
            return value;
        }

        /// <summary>
        /// One-way only; returns null.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) // one-way binding only
        {
            return null;
        }

        /// <inheritdoc />
        public override object ProvideValue(IServiceProvider serviceProvider) => Converter;

        #endregion
    }
}
