/*
 * Encodes bitmaps as PNG into a BitmapImage, a byte array or a file, and works on the pixels of
 * 32-bit images. Invert and ReplaceColor read pixels into an int array that the ColorExtensions
 * packing unpacks and repacks, then write the result into a new WriteableBitmap and leave the
 * source untouched. ToGrayScale edits the back buffer of a copy in place. The corner checks read
 * single pixels through GetPixelColor after converting other formats to Pbgra32. PngToArray keeps
 * encoded bytes in a static cache that nothing empties.
 */
using System.Collections.Generic;
using System.IO;
using VevaInterfaces.VevaTypes;

namespace System.Windows.Media.Imaging
{
    public static class BitmapSourceExtensions
    {
        /// <summary>
        /// Static, and keyed by the bitmap's ToString text, its source URI. Any later bitmap that
        /// yields the same text gets the stored bytes back; a bitmap made in memory, whose text
        /// is only its type name, is encoded each time.
        /// </summary>
        static Dictionary<string, byte[]> cache = new Dictionary<string, byte[]>();
        public static bool HasDimensions(this BitmapSource bmp, int width, int height)
        {
            return bmp != null && bmp.PixelWidth == width && bmp.PixelHeight == height;
        }

        public static BitmapImage ToBitmapImage(this BitmapSource bitmapSource)
        {
            var encoder = new PngBitmapEncoder();
            var imageToEvaluate = new BitmapImage();
            var memoryStream = new MemoryStream();
            encoder.Frames.Add(BitmapFrame.Create(bitmapSource));
            // The bitmap is encoded to PNG and decoded back, so the BitmapImage holds a decoded
            // copy that does not depend on the source.
            encoder.Save(memoryStream);

            imageToEvaluate.BeginInit();
            // The decoder reads a separate stream over a copy of the bytes, so closing the
            // encoding stream afterwards does not affect the image.
            imageToEvaluate.StreamSource = new MemoryStream(memoryStream.ToArray());
            imageToEvaluate.EndInit();
            memoryStream.Close();

            return imageToEvaluate;
        }

        public static byte[] PngToArray(this BitmapSource bitmapSource)
        {
            string key = bitmapSource.ToString();
            // A bitmap whose text equals its type name has no source to key on, so it is neither
            // looked up nor stored.
            bool cacheable = key != bitmapSource.GetType().ToString();
            if (cacheable && cache.ContainsKey(key))
            {
                // A hit returns the same array instance that is stored, so every caller of that
                // key shares one array.
                return cache[key];
            }

            byte[] byteArray;
            using (var memoryStream = new MemoryStream())
            {
                var encoder = new PngBitmapEncoder {Frames = {BitmapFrame.Create(bitmapSource)}};
                encoder.Save(memoryStream);
                byteArray = memoryStream.ToArray();
                if (cacheable)
                    cache.Add(key, byteArray);
            }
            return byteArray;
        }

        public static void SavePng(this BitmapSource bitmap, string pngPath)
        {
            if (bitmap != null)
            {
                // The extension is forced to png, so "map.jpg" becomes "map.png" and "map" becomes
                // "map.png". FileMode.Create overwrites an existing file.
                pngPath = Path.ChangeExtension(pngPath, "png");
                using (var fileStream = new FileStream(pngPath, FileMode.Create))
                {
                    BitmapEncoder encoder = new PngBitmapEncoder {Frames = {BitmapFrame.Create(bitmap.Clone())}};
                    encoder.Save(fileStream);
                    fileStream.Close();
                }
            }
        }

        public static WriteableBitmap Invert(this BitmapSource bitmap, Color? ignoreColor = null)
        {
            int width = bitmap.PixelWidth;
            int height = bitmap.PixelHeight;
            // Each pixel takes one int, and the stride is four bytes per pixel, so the source is
            // expected to be in a 32-bit format.
            int[] pixels = new int[width * height];
            int stride = 4 * width;
            bitmap.CopyPixels(pixels, stride, 0);

            for (var i = 0; i < pixels.Length; i++)
            {
                if (ignoreColor.HasValue)
                {
                    // The comparison covers all four channels, alpha included, so only exact ARGB
                    // matches are skipped.
                    if (pixels[i].ToColor() == ignoreColor)
                    {
                        continue;
                    }
                }

                // Little-endian BGRA bytes read as an int put alpha in the top byte. XOR with
                // 0xffffff therefore flips red, green and blue and keeps alpha.
                pixels[i] ^= 0xffffff;
            }

            var writeableBitmap = new WriteableBitmap(bitmap);
            writeableBitmap.WritePixels(new Int32Rect(0, 0, width, height), pixels, stride, offset: 0);
            return writeableBitmap;
        }

        public static BitmapSource ToGrayScale(this BitmapSource source, VevaColorTheme colorTheme)
        {
            if (source.Format.BitsPerPixel != 32)
            {
                Logger.WriteWarning("Provided BitmapSource must have 32bpp to be converted to grayscale - returning unchanged image!");
                return source;
            }

            if (source.Format != PixelFormats.Pbgra32)
            {
                Logger.WriteWarning("Provided BitmapSource must have PixelFormat Pbgra32 - returning unchanged image!");
                return source;
            }

            int width = source.PixelWidth;
            int height = source.PixelHeight;
            WriteableBitmap copy = new WriteableBitmap(source); // cloned image to work on

            double colorFactor = 1.0;
	        // The Dark theme scales the gray down to 60 percent. Light and any other theme keep a
	        // factor of 1.
	        if (colorTheme == VevaColorTheme.Dark)
		    {
				colorFactor = 0.6;
			}
			else if (colorTheme == VevaColorTheme.Light)
			{
				colorFactor = 1.0;
			}

            // Luminance weights: red 0.30, green 0.59, blue 0.11.
            double blueColorFaktor = 0.11 * colorFactor;
            // The three weights sum to 1, so at factor 1 a gray such as (100, 100, 100) stays 100,
            // and under Dark it becomes 60.
            double greenColorFaktor = 0.59 * colorFactor;
            double redColorFaktor = 0.30 * colorFactor;

            unsafe //allows direkt access to memory addresses
            {
                copy.Lock();                                   // locks the cloned image for memory access (write operation)

                byte* pData = (byte*)copy.BackBuffer.ToPointer(); // gets first byte of first pixel

                for (int yi = 0; yi < height; yi++)
                {
                    // Rows are stepped by the back buffer stride, which may be wider than four
                    // bytes times the width.
                    byte* pPixel = pData + (yi * copy.BackBufferStride); // get the start address of current row

                    // Get a single pixel.
                    for (int xi = 0; xi < width; xi++)
                    {
                        // every first bit is blue, secound green and third read
                        // 32bpp - one pixel = 4 bytes = 4*8 bits
                        int pixelValue = xi * 4;
                        // In premultiplied format each stored channel is at most the pixel's
                        // alpha, and the weights add up to at most 1. The gray therefore also
                        // stays at or below alpha, so the result remains valid Pbgra32. The alpha
                        // byte at offset 3 is not touched.
                        byte grayColor = (byte)
                        (
                            Math.Min(pPixel[pixelValue + 2] * redColorFaktor + 
                            pPixel[pixelValue + 1] * greenColorFaktor + 
                            pPixel[pixelValue + 0] * blueColorFaktor, 255) 
                        );

                        pPixel[pixelValue + 0] = grayColor; // set byte of blue color x
                        pPixel[pixelValue + 1] = grayColor; // set byte of green color x
                        pPixel[pixelValue + 2] = grayColor; // set byte of red color x
                    }
                }

                copy.Unlock(); // unlocks the cloned image for memory access
                return copy;
            }
        }

        public static BitmapSource ReplaceColor(this BitmapSource bitmap, Color sourceColor, Color targetColor)
        {
            int width = bitmap.PixelWidth;
            int height = bitmap.PixelHeight;
            int[] pixels = new int[width * height];
            int stride = 4 * width;
            bitmap.CopyPixels(pixels, stride, 0);

            for (var i = 0; i < pixels.Length; i++)
            {
                // Only exact ARGB matches are replaced, using the same packing as ToInteger and
                // ToColor. Opaque white pixels with a transparent target become 0.
                if (pixels[i].ToColor() == sourceColor)
                {
                    pixels[i] = targetColor.ToInteger();
                }
            };

            var writeableBitmap = new WriteableBitmap(bitmap);
            writeableBitmap.WritePixels(new Int32Rect(0, 0, width, height), pixels, stride, offset: 0);
            return writeableBitmap;
        }

        public static Color GetPixelColor(this BitmapSource bitmap, int x, int y)
        {
            var pixelFormat = bitmap.Format;

            // Only these two 32-bit layouts are read, and anything else throws. The corner checks
            // convert other formats before calling this.
            if (pixelFormat != PixelFormats.Pbgra32 && pixelFormat != PixelFormats.Bgr32)
            {
                throw new InvalidOperationException($"Unhandled PixelFormat to check the pixel color ({pixelFormat})");
            }
            var bytesPerPixel = (bitmap.Format.BitsPerPixel + 7) / 8;

            var bytes = new byte[bytesPerPixel];
            var rect = new Int32Rect(x, y, 1, 1);

            bitmap.CopyPixels(rect, bytes, bytesPerPixel, 0);

            Color color;
            if (pixelFormat == PixelFormats.Pbgra32)
            {
                // Bytes come in blue, green, red, alpha order. For Pbgra32 the color channels are
                // the stored premultiplied values.
                color = Color.FromArgb(bytes[3], bytes[2], bytes[1], bytes[0]);
            }
            else if (pixelFormat == PixelFormats.Bgr32)
            {
                // Bgr32 has no alpha, so the fourth byte is ignored and the color is opaque.
                color = Color.FromArgb(255, bytes[2], bytes[1], bytes[0]);
            }
            else
            {
                return Colors.Transparent;
            }

            return color;
        }

        public static bool HaveAllCornersEqualColor(this BitmapSource bitmap, out Color leftTopPixelColor)
        {
            var pixelFormat = bitmap.Format;
            if (pixelFormat != PixelFormats.Pbgra32 && pixelFormat != PixelFormats.Bgr32)
            {
                bitmap = new FormatConvertedBitmap(bitmap, PixelFormats.Pbgra32, null, 0);
            }
            // The top-left color is handed out whatever the result, so callers can use it as the
            // shared corner color when true is returned.
            leftTopPixelColor = bitmap.GetPixelColor(0, 0);
            var maxW = bitmap.PixelWidth - 1;
            var maxH = bitmap.PixelHeight - 1;

            // Top-left is compared with bottom-left, bottom-right and top-right in turn. A 1 by 1
            // bitmap compares its single pixel with itself and returns true.
            if (bitmap.GetPixelColor(0, maxH).Equals(leftTopPixelColor))
                if (bitmap.GetPixelColor(maxW, maxH).Equals(leftTopPixelColor))
                    if (bitmap.GetPixelColor(maxW, 0).Equals(leftTopPixelColor))
                        return true;

            return false;
        }

        public static bool AreTwoAdjacentCornersBlack(this BitmapSource bitmap)
        {
            var pixelFormat = bitmap.Format;
            if (pixelFormat != PixelFormats.Pbgra32 && pixelFormat != PixelFormats.Bgr32)
            {
                bitmap = new FormatConvertedBitmap(bitmap, PixelFormats.Pbgra32, null, 0);
            }
            var maxW = bitmap.PixelWidth - 1;
            var maxH = bitmap.PixelHeight - 1;
            var rightTopPixelColor = bitmap.GetPixelColor(maxW, 0);
            var leftBottomPixelColor = bitmap.GetPixelColor(0, maxH);

            // 2 Nachbarpunkte von 0, 0 0, 1
            if (bitmap.GetPixelColor(0, 0) == Colors.Black)
            {

                // Colors.Black is opaque, so a transparent black pixel (alpha 0) does not count.
                if (rightTopPixelColor == Colors.Black)
                    return true;
                if (leftBottomPixelColor == Colors.Black)
                    return true;
            }

            // Top-left and bottom-right are each checked against both of their neighbours, so all
            // four adjacent pairs are covered. Two black corners that lie only diagonally give
            // false.
            if (bitmap.GetPixelColor(maxW, maxH) == Colors.Black)
            {
                if (leftBottomPixelColor == Colors.Black)
                    return true;
                if (rightTopPixelColor == Colors.Black)
                    return true;
            }

            return false;
        }
    }
}
