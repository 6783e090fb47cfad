using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace MileDex.WPF.Converters
{
    /// <summary>
    /// Converts between <see cref="bool"/> and <see cref="Visibility"/>.
    /// </summary>
    [ValueConversion(typeof(bool), typeof(Visibility))]
    [MarkupExtensionReturnType(typeof(IValueConverter))]
    [SuppressMessage("ReSharper", "MemberCanBePrivate.Global")]
    public class BoolToVisibilityConverter : MarkupExtension, IValueConverter
    {
        #region Properties

        /// <summary>
        /// Use <see cref="Visibility.Hidden"/> instead of <see cref="Visibility.Collapsed"/>.
        /// </summary>
        public bool UseHidden { private get; set; }

        /// <summary>
        /// Set to true to invert visibility logic
        /// </summary>
        public bool Inverted { private get; set; }

        #endregion


        #region Public Methods

        /// <summary>
        /// Throws unless the binding target is Visibility. Any value System.Convert.ToBoolean
        /// accepts works; null converts to false.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (targetType != typeof(Visibility))
            {
                throw new InvalidOperationException();
            }

            bool boolean = System.Convert.ToBoolean(value, CultureInfo.InvariantCulture);

            if (boolean)
            {
                // True gives Visible, or when Inverted gives Hidden or Collapsed depending on
                // UseHidden.
                return Inverted ? (UseHidden ? Visibility.Hidden : Visibility.Collapsed) : Visibility.Visible;
            }

            return Inverted ? Visibility.Visible : (UseHidden ? Visibility.Hidden : Visibility.Collapsed);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Hidden and Collapsed both read back as false, so the choice of UseHidden is lost on
            // the way back.
            bool visible = (Visibility)value == Visibility.Visible;
            return Inverted ? !visible : visible;
        }

        /// <summary>
        /// Returns this instance rather than a shared one because UseHidden and Inverted are set
        /// per use in markup.
        /// </summary>
        public override object ProvideValue(IServiceProvider serviceProvider) => this;

        #endregion
    }
}
