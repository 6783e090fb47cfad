using System;
using System.Globalization;
using System.IO;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media.Imaging;
using VevaCore.IO;

namespace MileDex.WPF.Converters
{
    /// <summary>
    /// Converts <see cref="Uri"/> or a source path (as string) to a new cached <see cref="BitmapImage"/>.
    /// </summary>
    [ValueConversion(typeof(string), typeof(BitmapImage), ParameterType = typeof(int))]
    public class UriToCachedImageConverter : MarkupExtension, IValueConverter
    {
        /// <summary>
        /// Shared stateless instance.
        /// </summary>
        private static readonly UriToCachedImageConverter Converter = new UriToCachedImageConverter();


        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A Uri and a string are both handled through ToString().
            string pathToImageResource = value == null ? null : value.ToString();
            if (!string.IsNullOrEmpty(pathToImageResource))
            {
                BitmapImage image = new BitmapImage();
                try
                {
                    // BitmapCacheOption.OnLoad to cache the image immediately and allow deleting the source file (would be locked otherwise)
                    image.BeginInit();

                    var parser = new ProjectPathParser();
                    parser.Parse(pathToImageResource);

                    // Archive resources are read into memory. When the entry is missing, an empty
                    // stream is used, so EndInit throws and the catch returns null.
                    if (parser.ProjectIsArchive == true)
                    {
                        image.StreamSource = ProjectSerializer.ReadMemoryStreamFromZipFileEntry(parser.PathToProject, parser.PathToResource) ?? new MemoryStream();
                    }
                    else
                    {
                        // Throws UriFormatException for a relative path, which the catch turns
                        // into null.
                        image.UriSource = new Uri(pathToImageResource);
                    }

                    // CacheOption must be set before EndInit to take effect.
                    image.CacheOption = BitmapCacheOption.OnLoad;
                    image.EndInit();
                }
                catch (Exception)
                {
                    Logger.WriteWarning($"Could not load image ({pathToImageResource}).");
                    return null; // Image could not be loaded
                }

                // The parameter is the largest allowed dimension. If it cannot be parsed or the
                // resize fails, the image is returned at full size.
                if (parameter != null)
                {
                    try
                    {
                        int maxDimension = System.Convert.ToInt32(parameter);
                        return MediaUtils.ResizeImage(image, maxDimension);
                    }
                    catch (Exception ex)
                    {
                        Logger.WriteWarning($"Illegal size parameter: {parameter}\n{ex.Message}");
                    }
                }

                return image;
            }

            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new InvalidOperationException("Two way conversion is not supported.");

        /// <inheritdoc />
        public override object ProvideValue(IServiceProvider serviceProvider) => Converter;
    }
}
