/*
 * Formats a single bound value into a localized pattern whose key comes from the converter
 * parameter. Here the bound value is data, not a key: with text "{0} items" and value 3 it gives
 * "3 items". One static instance is shared, and the conversion is one-way.
 */
namespace Localization
{
  using System;
  using System.Globalization;
  using System.Windows.Data;
  using System.Windows.Markup;

  [ValueConversion(typeof(object), typeof(string))]
  [MarkupExtensionReturnType(typeof(IValueConverter))]
  public class LocalizedStringFormatExtension : MarkupExtension, IValueConverter
  {
    private static readonly LocalizedStringFormatExtension Converter = new LocalizedStringFormatExtension();

    #region IValueConverter Members

    public object Convert(
      object value,
      Type targetType,
      object parameter,
      CultureInfo culture)
    {
      var localizationKey = parameter as string;
      if (localizationKey == null)
      {
        // A missing or non-string parameter logs a warning and yields null.
        Logger.WriteWarning("LocalizedStringFormat parameter is missing!");
        return null;
      }

      // The value is the only format argument, so only {0} can be filled; a null value formats as
      // an empty string.
      return string.Format(Localizer.GetText(localizationKey), value);
    }

    public object ConvertBack(
      object value,
      Type targetType,
      object parameter,
      CultureInfo culture)
    {
      return null;
    }

    public override object ProvideValue(IServiceProvider serviceProvider)
    {
      return Converter;
    }

    #endregion IValueConverter Members
  }
}
