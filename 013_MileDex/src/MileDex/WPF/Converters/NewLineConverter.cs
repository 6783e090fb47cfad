using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;

namespace MileDex.WPF.Converters
{
    [ValueConversion(typeof(string), typeof(string))]
    [SuppressMessage("ReSharper", "MemberCanBePrivate.Global")]
    [MarkupExtensionReturnType(typeof(IValueConverter))]
    public class NewLineConverter : MarkupExtension, IValueConverter
    {
        #region Public Methods

        /// <summary>
        /// Replaces only one form: a "|" takes precedence, and a literal backslash-n is replaced
        /// only when the string has no "|".
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string stringValue = value as string;
            if (stringValue == null)
            {
                return null;
            }

            if (stringValue.Contains("|"))
            {
                stringValue = stringValue.Replace("|", Environment.NewLine);
            }
            else if (stringValue.Contains(@"\n"))
            {
                stringValue = stringValue.Replace(@"\n", Environment.NewLine);
            }

            return stringValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => null;

        /// <inheritdoc />
        public override object ProvideValue(IServiceProvider serviceProvider) => Converter;

        #endregion

        private static readonly NewLineConverter Converter = new NewLineConverter();
    }
}
