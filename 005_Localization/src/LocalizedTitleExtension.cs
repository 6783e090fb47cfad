/*
 * Converts a bound key into its title-form text through Localizer.GetTitle. If the converter
 * parameter is a string, it then formats that string into the title's {0} placeholder. One static
 * instance serves every use, and ConvertBack returns null.
 */
namespace Localization
{
  using System;
  using System.Globalization;
  using System.Windows.Data;
  using System.Windows.Markup;

  [ValueConversion(typeof(string), typeof(string))]
  [MarkupExtensionReturnType(typeof(IValueConverter))]
  public class LocalizedTitleExtension : MarkupExtension, IValueConverter
  {
    private static readonly LocalizedTitleExtension Converter = new LocalizedTitleExtension();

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

      string result = Localizer.GetTitle(key);
      var paramAsString = parameter as string;
      if (paramAsString != null)
      {
        // The test runs on the title-form text, so the placeholder must be present after GetTitle;
        // for example, "Open {0}" with "Report" gives "Open Report".
        if (result.Contains("{0") && result.Contains("}"))
        {
          result = string.Format(result, paramAsString);
        }
        else
        {
          // With no placeholder the parameter is dropped and only logged; the message says the
          // text was the capitalized form.
          Logger.WriteWarning(
            string.Format(
              "ConverterParameter '{0}' could not be formatted into capitalized localized string '{1}'",
              paramAsString,
              result));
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
