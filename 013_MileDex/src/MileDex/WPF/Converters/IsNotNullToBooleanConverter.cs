using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace MileDex.WPF.Converters
{
    /// <summary>
    /// Returns true if value is not null and not unset, and false otherwise
    /// </summary>
    [ValueConversion(typeof(object), typeof(bool))]
    public class IsNotNullToBooleanConverter : MarkupExtension, IValueConverter
    {
        #region Public Methods

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (targetType != typeof(bool))
            {
                throw new InvalidOperationException();
            }

            // UnsetValue counts as "no value", so a binding that has not resolved yet gives false.
            return value != null && value != DependencyProperty.UnsetValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();

        /// <summary>
        /// Shared stateless instance.
        /// </summary>
        public override object ProvideValue(IServiceProvider serviceProvider) => Converter;

        #endregion

        private static readonly IsNotNullToBooleanConverter Converter = new IsNotNullToBooleanConverter();
    }
}
