using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace MileDex.WPF.Converters
{
    /// <summary>
    /// Returns visibility if value is not null or empty (or false/zero).
    /// </summary>
    /// <remarks>
    /// Version with FindAncestor binding as parameter may be too sensitive since Visibility of parent element/grid has not been evaluated right when this converter executes!!!<para/>
    /// Use it on bools directly instead...
    /// </remarks>
    [ValueConversion(typeof(object), typeof(Visibility), ParameterType = typeof(string))]
    [ValueConversion(typeof(object), typeof(bool))]
    [ValueConversion(typeof(object), typeof(bool?))]
    [SuppressMessage("ReSharper", "MemberCanBePrivate.Global")]
    public class IsNullOrEmptyConverter : MarkupExtension, IValueConverter
    {
        #region Public Methods

        /// <summary>
        /// "Empty" means null, UnsetValue, a whitespace-only string, or a value whose TypeConverter
        /// turns it into zero. For example, 0, 0.0 and false all count as empty.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if ((targetType != typeof(Visibility)) && (targetType != typeof(bool)) && (targetType != typeof(bool?)))
            {
                throw new InvalidOperationException();
            }

            bool notNullOrEmpty;

            string stringValue = value as string;
            if (value is bool boolValue)
            {
                notNullOrEmpty = boolValue;
            }
            else if (stringValue != null)
            {
                notNullOrEmpty = (!string.IsNullOrWhiteSpace(stringValue));
            }
            else
            {
                // Any value whose TypeConverter can produce a double is tested for zero, not only
                // numbers.
                TypeConverter nullableStructConverter = (value != null) ? TypeDescriptor.GetConverter(value) : null;
                if ((nullableStructConverter != null) && nullableStructConverter.CanConvertTo(typeof(double)))
                {
                    notNullOrEmpty = !((double) nullableStructConverter.ConvertTo(value, typeof(double))).IsZero();
                }
                else
                {
                    notNullOrEmpty = (value != null && value != DependencyProperty.UnsetValue);
                }
            }

            if (targetType == typeof(bool?))
            {
                return notNullOrEmpty;
            }

            if (targetType == typeof(bool))
            {
                return notNullOrEmpty;
            }

            if (targetType == typeof(Visibility))
            {
                // The parameter must be a string, or null; any other type throws here. It may
                // contain "UseHidden" and/or "Inverted" in any case, for example
                // "Inverted,UseHidden".
                string par = (string) parameter;
                if (string.IsNullOrEmpty(par))
                {
                    return notNullOrEmpty ? Visibility.Visible : Visibility.Collapsed;
                }

                bool useHidden = par.Contains("UseHidden", StringComparison.InvariantCultureIgnoreCase);

                // Inverted if IsNullOrEmptyConverter
                if (par.Contains("Inverted", StringComparison.InvariantCultureIgnoreCase))
                {
                    return notNullOrEmpty ? (useHidden ? Visibility.Hidden : Visibility.Collapsed) : Visibility.Visible;
                }

                return notNullOrEmpty ? Visibility.Visible : (useHidden ? Visibility.Hidden : Visibility.Collapsed);
            }

            return DependencyProperty.UnsetValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();

        /// <summary>
        /// Shared stateless instance; all options come from the parameter.
        /// </summary>
        public override object ProvideValue(IServiceProvider serviceProvider) => Converter;

        #endregion

        private static readonly IsNullOrEmptyConverter Converter = new IsNullOrEmptyConverter();
    }
}
