/*
 * Picks black or white, whichever contrasts with a solid brush's color. All uses share one
 * instance: the XAML markup extension, binding conversion and the static helper.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media;


namespace MileDex.WPF.Converters {
		[ValueConversion(typeof(SolidColorBrush), typeof(SolidColorBrush))]
		[MarkupExtensionReturnType(typeof(IValueConverter))]
		public sealed class BrushToContrastBrushConverter : MarkupExtension, IValueConverter {
			private static readonly BrushToContrastBrushConverter Converter = new BrushToContrastBrushConverter();

			public static SolidColorBrush GetContrastBrush(SolidColorBrush brush) {
				return Converter.Convert(brush, typeof(SolidColorBrush), null, CultureInfo.InvariantCulture) as SolidColorBrush;
			}

			public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
				var solidColorBrush = (SolidColorBrush)value;
				// Null, or the Brushes.Transparent instance itself, is handed back unchanged after
				// a warning, so the binding gets no contrast brush.
				if (solidColorBrush == null || solidColorBrush.Equals(Brushes.Transparent)) {
					Logger.WriteWarning("You need to provide a valid SolidColorBrush that is not transparent");
					return value;
				}
				Color solidColor = solidColorBrush.Color;
				// Alpha is ignored and the result ranges 0 to 255; pure red gives 76.5, so white,
				// while yellow gives 226.95, so black.
				double luminance = 0.3 * solidColor.R + 0.59 * solidColor.G + 0.11 * solidColor.B;
				return luminance > 128 ? Brushes.Black : Brushes.White;
			}

			public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
				return value;
			}

			public override object ProvideValue(IServiceProvider serviceProvider) {
				return Converter;
			}
		}
}
