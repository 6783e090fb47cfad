/*
 * Title-form variant of LocalizedTextFormatExtension that sets IsTitle. It has only a
 * parameterless constructor, so its key must come from the converter parameter.
 */
namespace Localization
{
  using System.Windows.Data;
  using System.Windows.Markup;

  [ValueConversion(typeof(object), typeof(string))]
  [MarkupExtensionReturnType(typeof(IValueConverter))]
  public class LocalizedTitleFormatExtension : LocalizedTextFormatExtension
  {

    public  LocalizedTitleFormatExtension()
    {
      IsTitle = true;
    }
  }
}
