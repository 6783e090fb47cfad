using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;

namespace BriroNo.EasyGrid
{
    /// <summary>
    /// Reads a <see cref="GridLengthCollection"/> from a comma-separated list such as "Auto, 2*, 40".
    /// </summary>
    public class GridLengthCollectionConverter : TypeConverter
    {
        private static readonly GridLengthConverter LengthConverter = new GridLengthConverter();

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string text)
            {
                var lengths = text.Split(',')
                    .Select(part => (GridLength)LengthConverter.ConvertFromString(context, culture, part.Trim()))
                    .ToList();
                return new GridLengthCollection(lengths);
            }

            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is GridLengthCollection lengths)
                return string.Join(",", lengths.Select(length => LengthConverter.ConvertToString(context, culture, length)));

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
