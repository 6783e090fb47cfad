using System;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace MileDex.WPF
{
    public static class MediaUtils
    {
        /// <summary>
        /// The image scaled down so that its larger side is at most maxDimension pixels, frozen;
        /// a smaller image is returned as it is.
        /// </summary>
        public static ImageSource ResizeImage(BitmapImage image, int maxDimension)
        {
            var scale = Math.Min(1.0, (double)maxDimension / Math.Max(image.PixelWidth, image.PixelHeight));
            if (scale >= 1.0)
                return image;

            var resized = new TransformedBitmap(image, new ScaleTransform(scale, scale));
            resized.Freeze();
            return resized;
        }
    }
}
