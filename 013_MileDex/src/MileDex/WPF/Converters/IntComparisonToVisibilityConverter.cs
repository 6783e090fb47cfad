using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace MileDex.WPF.Converters
{
    /// <summary>
    /// Also works with enums!
    /// </summary>
    [ValueConversion(typeof(int), typeof(Visibility), ParameterType = typeof(int))]
    [ValueConversion(typeof(Enum), typeof(Visibility), ParameterType = typeof(Enum))]
    [MarkupExtensionReturnType(typeof(IValueConverter))]
    [SuppressMessage("ReSharper", "MemberCanBePrivate.Global")]
    public class IntComparisonToVisibilityConverter : MarkupExtension, IValueConverter
    {
        #region Properties

        public bool Inverted { private get; set; }

        #endregion


        #region Public Methods

        /// <summary>
        /// Enums compare by their underlying integer value, so an enum can be compared with an int
        /// parameter.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value), "Need value for IntComparisonToVisibilityConverter conversion!");
            }
            if (parameter == null)
            {
                throw new ArgumentNullException(nameof(parameter), "Need parameter for IntComparisonToVisibilityConverter conversion!");
            }
            if (targetType != typeof(Visibility))
            {
                throw new InvalidOperationException();
            }

            int valInt, compareInt;
            try
            {
                // Conversion failures are rethrown as ArgumentException; only the inner message is
                // kept.
                valInt = System.Convert.ToInt32(value);
            }
            catch (Exception ex)
            {
                throw new ArgumentException("Could not convert input value type\n" + ex.Message);
            }
            try
            {
                compareInt = System.Convert.ToInt32(parameter);
            }
            catch (Exception ex)
            {
                throw new ArgumentException("Could not convert parameter type\n" + ex.Message);
            }

            // Inverted shows the element for every value except the parameter.
            if (Inverted)
            {
                return (valInt == compareInt) ? Visibility.Collapsed : Visibility.Visible;
            }
            return (valInt == compareInt) ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// One-way only.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => null;

        public override object ProvideValue(IServiceProvider serviceProvider) => this;

        #endregion
    }
}
