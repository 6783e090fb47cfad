using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;

namespace MileDex.WPF.Converters
{
    /// <summary>
    /// Gibt true zurück, wenn Wert == Parameter, oder false, wenn fehlgeschlagen
    /// </summary>
    [ValueConversion(typeof(int), typeof(bool?), ParameterType = typeof(int))]
    [MarkupExtensionReturnType(typeof(IValueConverter))]
    [SuppressMessage("ReSharper", "MemberCanBePrivate.Global")]
    public class IntComparisonToBoolConverter : MarkupExtension, IValueConverter
    {
        #region Properties

        public bool Inverted { get; set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Both value and parameter go through Convert.ToInt32, so enums and numeric strings work
        /// too. For example, value 2 with parameter "2" gives true.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value), "Need integer value for conversion!");
            }
            if (parameter == null)
            {
                throw new ArgumentNullException(nameof(parameter), "Need parameter for conversion!");
            }
            if ((targetType != typeof(bool)) && (targetType != typeof(bool?)))
            {
                throw new InvalidOperationException();
            }

            int valInt = System.Convert.ToInt32(value);
            int compareInt = System.Convert.ToInt32(parameter);

            return Inverted ? (valInt != compareInt) : (valInt == compareInt);
        }

        /// <summary>
        /// Returns the parameter whatever the incoming bool is, so unchecking also writes the
        /// parameter back.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) // Two way case: set Value from ViewModel to boolean ToggleButton etc
        {
            if (parameter == null)
            {
                throw new ArgumentNullException(nameof(parameter), "Need parameter for back conversion!");
            }

            return System.Convert.ToInt32(parameter);
        }

        /// <summary>
        /// Per-use instance because Inverted is set in markup.
        /// </summary>
        public override object ProvideValue(IServiceProvider serviceProvider) => this;

        #endregion
    }
}
