/*
 * Formats several bound values into one localized pattern. The converter parameter is the key,
 * Localizer.GetText gives the pattern, and the values fill its {0}, {1} placeholders in order. The
 * instance is created on the first ProvideValue and shared from then on.
 */
namespace Localization
{
  using System;
  using System.Globalization;
  using System.Windows.Data;
  using System.Windows.Markup;

  [ValueConversion(typeof(object[]), typeof(string))]
  [MarkupExtensionReturnType(typeof(IMultiValueConverter))]
  public class LocalizedMultiStringFormatExtension : MarkupExtension, IMultiValueConverter
  {
    private static LocalizedMultiStringFormatExtension _converter;

    #region IMultiValueConverter Members

    public object Convert(
      object[] values,
      Type targetType,
      object parameter,
      CultureInfo culture)
    {
      var localizationKey = parameter as string;
      // Without a key it logs a warning and shows nothing instead of throwing.
      if (localizationKey == null)
      {
        Logger.WriteWarning("LocalizedMultiStringFormat parameter is missing!");
        return null;
      }

      // The array goes in as the params argument, so values[0] fills {0}; a pattern like "{0} of
      // {2}" with two values makes string.Format throw a FormatException.
      return string.Format(Localizer.GetText(localizationKey), values);
    }

    public object[] ConvertBack(
      object value,
      Type[] targetTypes,
      object parameter,
      CultureInfo culture)
    {
      return null;
    }

    #endregion IMultiValueConverter Members

    public override object ProvideValue(IServiceProvider serviceProvider)
    {
      return _converter ?? (_converter = new LocalizedMultiStringFormatExtension());
    }
  }
}
