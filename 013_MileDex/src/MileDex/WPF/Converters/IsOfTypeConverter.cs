using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;

namespace MileDex.WPF.Converters
{
    /// <summary>
    /// Determines whether an object's type matches a given type.
    /// Can be used like triggers. Parameter type must be <see cref="Type"/>
    /// </summary>
    [ValueConversion(typeof(object), typeof(bool?), ParameterType = typeof(Type))]
    [MarkupExtensionReturnType(typeof(IValueConverter))]
    public class IsOfTypeConverter : MarkupExtension, IValueConverter
    {
        #region Public Methods

        /// <summary>
        /// Exact type match only: a subclass of the parameter type gives false.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                // Null throws instead of returning false, so the bound source must always hold a
                // value.
                throw new ArgumentNullException(nameof(value), "Need value for comparison!");
            }
            if (!(parameter is Type))
            {
                throw new ArgumentException("Need Type parameter for comparison!");
            }
            if ((targetType != typeof(bool)) && (targetType != typeof(bool?)))
            {
                throw new InvalidOperationException("Need bool or bool? as targetType in IsTypeConverter");
            }

            return value.GetType() == (Type) parameter;
        }

        /// <summary>
        /// Returns null, so a two-way binding writes null back to the source.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => null;

        public override object ProvideValue(IServiceProvider serviceProvider) => Converter;

        #endregion


        private static readonly IsOfTypeConverter Converter = new IsOfTypeConverter();
    }
}
