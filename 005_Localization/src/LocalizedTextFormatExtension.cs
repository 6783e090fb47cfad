/*
 * Formats a bound value into localized text. The key is the converter parameter, or the format
 * string given to the constructor when no parameter is set. ProvideValue returns this markup
 * instance itself, so each use keeps its own key and IsTitle setting. Localizer.GetText receives
 * that setting to choose plain or title form.
 */
namespace Localization
{
  using System;
  using System.Diagnostics.CodeAnalysis;
  using System.Globalization;
  using System.Windows.Data;
  using System.Windows.Markup;

  [ValueConversion(typeof(object), typeof(string))]
  [MarkupExtensionReturnType(typeof(IValueConverter))]
  public class LocalizedTextFormatExtension : MarkupExtension, IValueConverter
  {
    /// <summary>
    /// Fallback key from the constructor; null or empty means the converter parameter must supply
    /// the key.
    /// </summary>
    private readonly string _format;

    public LocalizedTextFormatExtension()
    {
    }

    public LocalizedTextFormatExtension(String format)
    {
      _format = format;
    }

    /// <summary>
    /// Derived constructors set this to ask for title form; the getter is private, so only Convert
    /// reads it.
    /// </summary>
    protected bool IsTitle { [SuppressMessage("ReSharper", "UnusedMember.Local"), SuppressMessage("Microsoft.Reliability", "CA2214:DoNotCallOverridableMethodsInConstructors")] private get; set; }

    #region IValueConverter Members

    public object Convert(
      object value,
      Type targetType,
      object parameter,
      CultureInfo culture)
    {
      // An explicit parameter wins over the constructor key.
      if (!string.IsNullOrEmpty(_format) && parameter == null)
      {
        parameter = _format;
      }

      var localizationKey = parameter as string;
      if (localizationKey == null)
      {
        Logger.WriteWarning("Localized text/title format parameter is missing!");
        return null;
      }

      // With key text "{0} files" and value 5 this gives "5 files"; IsTitle picks which form of
      // the text is used as the pattern.
      return string.Format(Localizer.GetText(localizationKey, isTitle: IsTitle), value);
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
      return this;
    }

    #endregion IValueConverter Members
  }
}
