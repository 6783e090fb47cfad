/*
 * Converts a bound localization key into its localized text. When the converter parameter is a
 * string, it also formats that string into the text's first placeholder. One static instance
 * serves every markup use, and ConvertBack returns null.
 */
namespace Localization
{
  using System;
  using System.Globalization;
  using System.Windows.Data;
  using System.Windows.Markup;

  [ValueConversion(typeof(string), typeof(string))]
  [MarkupExtensionReturnType(typeof(IValueConverter))]
  public class LocalizedStringExtension : MarkupExtension, IValueConverter
  {
    private static readonly LocalizedStringExtension Converter = new LocalizedStringExtension();

    #region IValueConverter Members

    public object Convert(
      object value,
      Type targetType,
      object parameter,
      CultureInfo culture)
    {
      // A null or non-string source, as while a binding is still being set up, shows nothing.
      var key = value as string;
      if (key == null)
      {
        return null;
      }

      string result = Localizer.GetText(key);
      var paramAsString = parameter as string;
      if (paramAsString != null)
      {
        // The test only looks for "{0" and any "}", so "Save {0}?" with parameter "file" becomes
        // "Save file?"; the test does not parse the placeholder, and string.Format still checks
        // it.
        if (result.Contains("{0") && result.Contains("}"))
        {
          result = string.Format(result, paramAsString);
        }
        else
        {
          // Text without a placeholder comes back unformatted and the parameter is dropped, with
          // only a warning logged.
          Logger.WriteWarning("ConverterParameter '{0}' could not be formatted into localized string '{1}'", paramAsString, result);
        }
      }

      return result;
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
