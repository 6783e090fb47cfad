/*
 * Describes a bound key for display, chosen by the converter parameter, all through LocalizerCore.
 * "Prefix" gives the key's alternate-meaning prefix followed by a space, and "Suffix" gives a
 * space followed by its German text. Any other parameter gives the key with that prefix removed.
 * One static instance serves every use, and the conversion is one-way.
 */
namespace Localization
{
  using System;
  using System.Globalization;
  using System.Windows.Data;
  using System.Windows.Markup;

  [ValueConversion(typeof(String), typeof(String))]
  [MarkupExtensionReturnType(typeof(IValueConverter))]
  public class TranslationContextExtension : MarkupExtension, IValueConverter
  {
    private static readonly TranslationContextExtension Converter = new TranslationContextExtension();

    #region IValueConverter Members

    public object Convert(
      object value,
      Type targetType,
      object parameter,
      CultureInfo culture)
    {
      var key = value as string;

      // Parameters are compared as exact, case-sensitive strings; a null or non-string parameter
      // falls through to the last case.
      if (parameter as string == "Prefix")
      {
        var result = LocalizerCore.FindAlternateMeaningPrefix(key);
        // The trailing space lets the prefix sit directly before the key text; no prefix gives an
        // empty string, not null.
        return string.IsNullOrEmpty(result) ? string.Empty : result + " ";
      }

      if (parameter as string == "Suffix")
      {
        var deCulture = new CultureInfo("de");
        // HasValue is checked first, so a key with no German text gives an empty suffix rather
        // than calling GetText.
        var germanText = LocalizerCore.HasValue(key, deCulture) ? LocalizerCore.GetText(key, deCulture, true) : null;
        return string.IsNullOrEmpty(germanText) ? string.Empty : " " + germanText;
      }

      // A null or non-string value reaches LocalizerCore as null.
      return LocalizerCore.GetKeyWithoutAlternatingPrefix(key);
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
