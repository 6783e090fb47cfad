/*
 * Turns an enum value into localized display text. It reads the DescriptionAttribute on the enum
 * member, uses that text as a localization key, and looks it up through Localizer. The result is
 * title form by default, or plain text lowered when the converter parameter is false. One static
 * instance serves every markup use, and the conversion is one-way.
 */
namespace Localization
{
  using System;
  using System.ComponentModel;
  using System.Globalization;
  using System.Windows.Data;
  using System.Windows.Markup;

  [ValueConversion(typeof(Enum), typeof(string))]
  [MarkupExtensionReturnType(typeof(IValueConverter))]
  public class LocalizedEnumDescriptionExtension : MarkupExtension, IValueConverter
  {
    private static readonly LocalizedEnumDescriptionExtension Converter = new LocalizedEnumDescriptionExtension();

    #region IValueConverter Members

    public object Convert(
      object value,
      Type targetType,
      object parameter,
      CultureInfo culture)
    {
      // A non-enum source, null included, gives null rather than an exception.
      if (!(value is Enum enumValue))
      {
        return null;
      }

      var isTitle = true;

      // With no parameter the text stays a title; a string that is not "True" or "False" makes
      // Convert.ToBoolean throw a FormatException.
      if (parameter != null)
      {
        // A boxed bool, or a string such as "False" as XAML passes it.
        isTitle = System.Convert.ToBoolean(parameter, CultureInfo.InvariantCulture);
      }

      // GetMember looks up the name that ToString returns, so the value must be exactly one named
      // member; a combined flags value such as "A, B" finds no member and the [0] index throws.
      var attributes = enumValue.GetType().GetMember(enumValue.ToString())[0]
        .GetCustomAttributes(typeof(DescriptionAttribute), false);
      var descriptionAttribute = attributes.Length > 0 ? (DescriptionAttribute)attributes[0] : null;
      if (descriptionAttribute == null)
      {
        // A member without a description is an error, not a fallback to the member name, so each
        // member shown this way needs the attribute.
        throw new InvalidOperationException("Description attribute missing for: " + enumValue.GetType().Name);
      }

      if (isTitle)
      {
        // Capitalize all words (aka. titles)
        return Localizer.GetTitle(descriptionAttribute.Description);
      }

      // Use lower case only: the text is lowered, the key stays as written
      return Localizer.GetText(descriptionAttribute.Description).ToLower();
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
