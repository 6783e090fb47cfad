using System;
using System.Globalization;
using System.IO;
using System.Windows.Data;
using System.Windows.Interop;
using System.Windows.Markup;
using System.Windows.Media;
using MileDex.Interop;

namespace MileDex.WPF.Converters
{
    /// <summary>
    /// Returns a bitmap icon for the given file extension or file path.
    /// </summary>
    [ValueConversion(typeof(string), typeof(ImageSource), ParameterType = typeof(SystemIconSize))]
    [MarkupExtensionReturnType(typeof(IValueConverter))]
    public sealed class FileExtensionToImageConverter : MarkupExtension, IValueConverter
    {
        private static readonly FileExtensionToImageConverter Converter = new FileExtensionToImageConverter();

        /// <summary>
        /// Never throws: every failure is logged and the result is null.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            ImageSource source = null;

            try
            {
                // value can be a file extension or a file e.g. 'something.ext'
                string fileExt = Path.GetExtension((value as string));
                if (!string.IsNullOrEmpty(fileExt))
                {
                    // The parameter must be a SystemIconSize; any other type raises a cast
                    // exception, which the catch logs.
                    SystemIconSize size = parameter != null ? (SystemIconSize) parameter : SystemIconSize.Small;
                    source = IconUtils.GetFileImageSource(fileExt, size);

                    if (source != null)
                    {
                        // Freezing lets the image be shared across threads and skips change
                        // tracking.
                        if (source.CanFreeze)
                        {
                            source.Freeze();
                        }
                    }
                    else
                    {
                        Logger.WriteWarning($"FileExtensionToImageConverter could not get icon for '{value}'");
                    }
                }
                else
                {
                    Logger.WriteWarning($"FileExtensionToImageConverter returns null - no file extension for '{value}'");
                }
            }
            catch (Exception ex)
            {
                Logger.WriteError($"FileExtensionToImageConverter failed\n{ex.Message}");
            }

            return source;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => null;

        /// <inheritdoc />
        public override object ProvideValue(IServiceProvider serviceProvider) => Converter;
    }
}
