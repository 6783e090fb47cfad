/*
 * Works like TextExtension with IsTitle set to true, so the first text and every language update
 * come in title form; the key argument is optional.
 */
namespace Localization
{
    using System.Windows.Markup;

    [MarkupExtensionReturnType(typeof(string))]
    public class TitleExtension : TextExtension
    {
        public TitleExtension(string defaultTextKey = null)
            : base(defaultTextKey)
        {
            IsTitle = true;
        }
    }
}
