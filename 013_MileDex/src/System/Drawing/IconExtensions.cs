/*
 * Converts a System.Drawing Icon into a WPF ImageSource by building a BitmapSource from the icon's
 * native handle, using the whole image with no resizing.
 */
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace System.Drawing
{
	internal static class IconExtensions
	{
		public static ImageSource ToImageSource(this Icon icon)
		{
			return System.Windows.Interop.Imaging.CreateBitmapSourceFromHIcon(
				icon.Handle,
				Int32Rect.Empty,
				BitmapSizeOptions.FromEmptyOptions());
		}
	}
}
