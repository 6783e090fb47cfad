/*
 * Binds a localization key to a bool that tells whether a translation exists, by passing the bound
 * string to Localizer.HasValue with a null culture. ProvideValue hands out one shared static
 * instance, so every markup use gets the same converter, and ConvertBack returns null, making it
 * one-way.
 */
namespace Localization
{
  using System;
  using System.Globalization;
  using System.Windows.Data;
  using System.Windows.Markup;

  [ValueConversion(typeof(string), typeof(bool))]
  [MarkupExtensionReturnType(typeof(IValueConverter))]
  public class HasTranslationExtension : MarkupExtension, IValueConverter
  {
    private static readonly HasTranslationExtension Converter = new HasTranslationExtension();

    #region IValueConverter Members

    public object Convert(
      object value,
      Type targetType,
      object parameter,
      CultureInfo culture)
    {
      // A non-string source becomes null through the as-cast before it reaches HasValue.
      return Localizer.HasValue(value as string, null);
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
