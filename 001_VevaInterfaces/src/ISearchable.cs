/*
 * Search contract giving an image, a display name and a list of search texts.
 */
namespace VevaInterfaces
{
    using System.Collections.Generic;
    using System.Windows.Media;

    public interface ISearchable
    {
        ImageSource SearchResultImageSource { get; }

        IList<string> SearchTexts { get; }

        string SearchResultName { get; }
    }
}
