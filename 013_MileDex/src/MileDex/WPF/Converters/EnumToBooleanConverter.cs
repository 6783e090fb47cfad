using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;

namespace MileDex.WPF.Converters
{
    /// <summary>
    /// Gibt <c>true</c> zurück, wenn Wert (<c>Enum</c>) == Parameter, oder <c>false</c>, wenn fehlgeschlagen (möglich für ToggleButton Binding)
    /// </summary>
    [ValueConversion(typeof(Enum), typeof(bool?))]
    [MarkupExtensionReturnType(typeof(IValueConverter))]
    [SuppressMessage("ReSharper", "MemberCanBePrivate.Global")]
    public class EnumToBooleanConverter : MarkupExtension, IValueConverter
    {
        #region Properties

        /// <summary>
        /// If <c>true</c>, reverses return value
        /// </summary>
        public bool Inverted { get; set; }

        #endregion


        #region Public Methods

        /// <summary>
        /// Equality uses Enum.Equals, so the parameter must be an enum of the same type; a string
        /// or an int never matches.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is Enum))
            {
                throw new ArgumentException("Need enum value for conversion!");
            }
            if (parameter == null)
            {
                throw new ArgumentNullException(nameof(parameter), "Need parameter for conversion!");
            }
            if (targetType != typeof(bool) && targetType != typeof(bool?))
            {
                throw new InvalidOperationException("Need bool or bool? as targetType in EnumToBooleanConverter");
            }

            bool isEqual = value.Equals(parameter);
            return Inverted ? !isEqual : isEqual;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only a check (true) writes the parameter back. Unchecking leaves the source as it
            // is, so radio-style groups stay consistent.
            return value.Equals(true) ? parameter : Binding.DoNothing; // Do nothing on conversion fail/error
        }

        /// <summary>
        /// Per-use instance because Inverted is set in markup.
        /// </summary>
        public override object ProvideValue(IServiceProvider serviceProvider) => this;

        #endregion
    }
}
