using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Data;
using System.Windows.Documents;

namespace MileDex.WPF.Converters
{
    /// <summary>
    /// Converts between a rtf string and a <see cref="FlowDocument"/>.
    /// </summary>
    [ValueConversion(typeof(string), typeof(FlowDocument))]
    public sealed class RtfDocumentConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any input that is not a string, or a target that is not FlowDocument, gives
            // UnsetValue so the binding falls back to its default.
            if (value is string && targetType == typeof(FlowDocument))
            {
                string rtfText = value as string;
                if (!string.IsNullOrEmpty(rtfText))
                {
                    FlowDocument document = new FlowDocument{ PagePadding = new Thickness(4) };
                    TextRange range = new TextRange(document.ContentStart, document.ContentEnd);
                    // The string is encoded as UTF-8 before loading, so the RTF reader sees its
                    // bytes in that encoding.
                    using (MemoryStream rtfMemoryStream = new MemoryStream(Encoding.UTF8.GetBytes(rtfText)))
                    {
                        range.Load(rtfMemoryStream, DataFormats.Rtf);
                    }

                    // Null rather than an empty document, so an empty field shows nothing.
                    if (document.Blocks.Count == 0)
                    {
                        return null; // No blocks for empty or non-initialized richtext fields
                    }

                    // If the first insertion point after the start is the same as the last one
                    // before the end, the document holds no characters.
                    var contentStart = document.ContentStart.GetNextInsertionPosition(LogicalDirection.Forward);
                    var contentEnd = document.ContentEnd.GetNextInsertionPosition(LogicalDirection.Backward);
                    if (contentStart.CompareTo(contentEnd) == 0)
                    {
                        return null;  // ColorizingTextRenderer: Empty text - ignore!
                    }

                    return document;
                }
            }
            return DependencyProperty.UnsetValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
