using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media;

namespace MileDex.WPF.Converters
{
    [ValueConversion(typeof(Color), typeof(SolidColorBrush))]
    [MarkupExtensionReturnType(typeof(IValueConverter))]
    public class ColorToSolidColorBrushValueConverter : MarkupExtension, IValueConverter
    {
        /// <summary>
        /// One shared instance is handed to every binding; it holds no state, so sharing is
        /// harmless.
        /// </summary>
        private static readonly ColorToSolidColorBrushValueConverter Converter = new ColorToSolidColorBrushValueConverter();
    
        /// <summary>
        /// Null passes through as null. Any non-Color value throws rather than falling back.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }

            if (value is Color)
            {
                // Each call builds a new, unfrozen brush.
                return new SolidColorBrush((Color) value);
            }

            throw new InvalidOperationException($"Unsupported type '{value.GetType()}'");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new InvalidOperationException();
        }

        /// <inheritdoc />
        public override object ProvideValue(IServiceProvider serviceProvider) => Converter;
    }
}
