using System.Windows;
using System.Windows.Media;

namespace MileDex.WPF.MarkupExtensions
{
    public static class VectorImageExtensions
    {
        /// <summary>
        /// The element (e.g. a Canvas) rendered as a cached bitmap of the given size.
        /// </summary>
        public static ImageSource GetBitmap(this UIElement element, int size) => VectorImageExtension.GetBitmap(element, size);
    }
}
