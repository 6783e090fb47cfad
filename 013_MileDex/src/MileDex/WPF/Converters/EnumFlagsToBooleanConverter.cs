/*
 * Binds an enum property to a bool such as a radio button's IsChecked. It is true when the value
 * has the flag passed as converter parameter, optionally inverted, and it writes back only when
 * checked.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;


namespace MileDex.WPF.Converters {
		/// <summary>
		/// Converts an enum value to bool value (for RadioButton1 and RadioButton2) and also to convert back
		/// </summary>
		// http://stackoverflow.com/a/10706838
		[ValueConversion(typeof(Enum), typeof(bool?))]
		[MarkupExtensionReturnType(typeof(IValueConverter))]
		public class EnumFlagsToBooleanConverter : MarkupExtension, IValueConverter {
			public bool Inverted { get; set; } = false;

			#region IValueConverter Members
			public object Convert(object value, Type targetType, object flag, CultureInfo culture) {
				if (!(value is Enum)) throw new ArgumentException("Need enum value for conversion!");
				if (flag == null) throw new ArgumentNullException(nameof(flag), "Need flag for conversion!");
				if (!(flag is Enum)) throw new ArgumentException("Need flag value for conversion!");
				if (targetType != typeof(bool) && targetType != typeof(bool?))
					throw new InvalidOperationException($"Need bool or bool? as targetType in {nameof(EnumFlagsToBooleanConverter)}");
				// With value Read|Write and flag Write this is true; a zero flag is always
				// contained, so it yields true too.
				bool hasFlag = ((Enum)value).HasFlag((Enum)flag);
				return Inverted ? !hasFlag : hasFlag;
			}

			public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
				// Checking replaces the whole source value with the parameter flag rather than
				// adding it. Unchecking leaves the source untouched, and Inverted is not applied
				// here.
				return value.Equals(true) ? parameter : Binding.DoNothing; // do nothing if value is false
			}
			#endregion IValueConverter Members

			public override object ProvideValue(IServiceProvider serviceProvider) {
				// Returns this instance, so each XAML use keeps its own Inverted setting.
				return this;
			}
		}
}
