using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;


namespace MileDex.WPF.Converters {
		/// <summary>
		/// Used to get description (name) for a menu item whe its command is a CompositeCommand that contains other commands
		/// </summary>
		[ValueConversion(typeof(ObservableCollection<ICommand>), typeof(string))]
		[MarkupExtensionReturnType(typeof(IValueConverter))]
		public class CompositeCommandToDescriptionConverter : MarkupExtension, IMultiValueConverter {
			/// <summary>
			/// ProvideValue returns this shared instance, so all XAML uses share one converter.
			/// </summary>
			private static readonly CompositeCommandToDescriptionConverter Converter = new CompositeCommandToDescriptionConverter();

			/// <summary>
			/// Anything other than a command collection yields UnsetValue, so the binding uses its
			/// fallback value. A collection yields the descriptions of its commands.
			/// </summary>
			public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
				if (!(value is IEnumerable<ICommand> commands)) {
					return DependencyProperty.UnsetValue;
				}
				return Describe(commands);
			}

			/// <summary>
			/// The distinct names of the commands, joined by ", ": a routed UI command's text, a
			/// routed command's name, else the command's own text.
			/// </summary>
			private static string Describe(IEnumerable<ICommand> commands) {
				return string.Join(", ", commands
					.Select(command => command is RoutedUICommand uiCommand ? uiCommand.Text : command is RoutedCommand routedCommand ? routedCommand.Name : command.ToString())
					.Where(description => !string.IsNullOrEmpty(description))
					.Distinct());
			}

			public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
				// Not needed
				return null;
			}

				public override object ProvideValue(IServiceProvider serviceProvider) {
					return Converter;
				}


			/// <summary>
			/// Only the first binding value is checked, so values must contain at least one
			/// element.
			/// </summary>
			public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture) {
				if (!(values[0] is IEnumerable<ICommand> commands)) {
					return DependencyProperty.UnsetValue;
				}
				return Describe(commands);
			}

			/// <summary>
			/// One-way only.
			/// </summary>
			public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) {
				throw new NotSupportedException();
			}
		}
}
