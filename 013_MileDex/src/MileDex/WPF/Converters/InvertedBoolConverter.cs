using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;

namespace MileDex.WPF.Converters
{
    /// <summary>
    /// Inverts a bool value.
    /// </summary>
    [ValueConversion(typeof(bool), typeof(bool))]
    [MarkupExtensionReturnType(typeof(IValueConverter))]
    public class InvertedBoolConverter : MarkupExtension, IValueConverter
    {
        /// <summary>
        /// Shared stateless instance.
        /// </summary>
        private static readonly InvertedBoolConverter Converter = new InvertedBoolConverter();


        /// <summary>
        /// Casts directly, so null or a non-bool value throws InvalidCastException.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(bool) value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(bool) value;
        }

        /// <inheritdoc />
        public override object ProvideValue(IServiceProvider serviceProvider) => Converter;
    }
}
