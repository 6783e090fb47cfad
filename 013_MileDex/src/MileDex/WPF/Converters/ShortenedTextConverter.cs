/*
 * Cuts a bound string down to a maximum length, passed as the converter parameter. Every XAML use
 * gets one shared instance.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;


namespace MileDex.WPF.Converters {
		[ValueConversion(typeof(string), typeof(string))]
		[MarkupExtensionReturnType(typeof(IValueConverter))]
		public class ShortenedTextConverter : MarkupExtension, IValueConverter {
			private static readonly ShortenedTextConverter Converter = new ShortenedTextConverter();

			public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
				if (parameter == null) {
					throw new ArgumentNullException(nameof(parameter));
				}
				var stringValue = (string)value;
				if (stringValue != null) {
					// A parameter that is not a string, or does not parse, leaves the text
					// unchanged. NumberStyles.Any also accepts forms like " 1,000 " as 1000.
					if (!int.TryParse(parameter as string, NumberStyles.Any, CultureInfo.InvariantCulture, out int maxLength)) {
						return value;
					}
					return stringValue.Shortened(maxLength);
				}
				// A null string yields UnsetValue, so the binding shows its fallback value.
				return DependencyProperty.UnsetValue;
			}

			public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
				// Not needed
				return null;
			}

			public override object ProvideValue(IServiceProvider serviceProvider) {
				return Converter;
			}
		}
}
