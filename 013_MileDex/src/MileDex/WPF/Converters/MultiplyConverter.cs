using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;

namespace MileDex.WPF.Converters
{
    /// <summary>
    /// Multiplies a given input by a given parameter value. Also converts <see cref="string"/> to <see cref="double"/> before multiplying.
    /// </summary>
    /// <remarks>You can also use this as a one-way binding, e.g. when you need to modify the original elements height or width values</remarks>
    [ValueConversion(typeof(object), typeof(double), ParameterType = typeof(string))]
    [ValueConversion(typeof(object), typeof(double), ParameterType = typeof(double))]
    [MarkupExtensionReturnType(typeof(IValueConverter))]
    public sealed class MultiplyConverter : MarkupExtension, IValueConverter
    {
        private static readonly MultiplyConverter Converter = new MultiplyConverter();


        /// <summary>
        /// Accepts only a string or a double. An int input, for example, is logged and gives null.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double val;
            if (value is string)
            {
                // Uses the invariant culture, so "1.5" means one and a half whatever the UI
                // culture. A malformed string throws.
                val = System.Convert.ToDouble(value, CultureInfo.InvariantCulture);
            }
            else if (value is double)
            {
                val = (double) value;
            }
            else
            {
                Logger.WriteWarning($"MultiplyConverter got invalid input value type ({value?.GetType()})");
                return null;
            }

            double multiplier;
            if (parameter is string)
            {
                multiplier = System.Convert.ToDouble(parameter, CultureInfo.InvariantCulture);
            }
            else if (parameter is double)
            {
                multiplier = (double) parameter;
            }
            else
            {
                Logger.WriteWarning($"MultiplyConverter has invalid or missing ConverterParameter (of type {parameter?.GetType()})");
                // With no usable parameter the value passes through unchanged. For example, 200
                // with "0.5" gives 100.
                multiplier = 1; // Prevents crashes (and doubles :P)
            }

            return val*multiplier;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }

        /// <inheritdoc />
        public override object ProvideValue(IServiceProvider serviceProvider) => Converter;
    }
}
