// Replaces the ExifLib library (not served here), with only the members this project calls. The
// Exif data is read by MetadataExtractor.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MetadataExtractor;
using MetadataExtractor.Formats.Exif;
using Directory = MetadataExtractor.Directory;

namespace ExifLib
{
    /// <summary>
    /// Exif tags by their tag numbers.
    /// </summary>
    public enum ExifTags
    {
        GPSLatitudeRef = 1,
        GPSLatitude = 2,
        GPSLongitudeRef = 3,
        GPSLongitude = 4,
        GPSAltitude = 6,
        DateTime = 0x0132
    }

    /// <summary>
    /// Reads the Exif tags of an image file or stream.
    /// </summary>
    public sealed class ExifReader : IDisposable
    {
        private readonly IReadOnlyList<Directory> _directories;

        public ExifReader(string fileName)
        {
            _directories = ImageMetadataReader.ReadMetadata(fileName);
        }

        public ExifReader(Stream stream)
        {
            _directories = ImageMetadataReader.ReadMetadata(stream);
        }

        /// <summary>
        /// Reads a tag as double[] (rational arrays), string, double (a rational) or DateTime;
        /// false when the image does not carry the tag.
        /// </summary>
        public bool GetTagValue<T>(ExifTags tag, out T result)
        {
            result = default(T);
            Directory directory = tag == ExifTags.DateTime
                ? (Directory)_directories.OfType<ExifIfd0Directory>().FirstOrDefault()
                : _directories.OfType<GpsDirectory>().FirstOrDefault();
            var tagNumber = (int)tag;
            if (directory == null || !directory.ContainsTag(tagNumber))
                return false;

            object value;
            if (typeof(T) == typeof(double[]))
                value = directory.GetRationalArray(tagNumber)?.Select(rational => rational.ToDouble()).ToArray();
            else if (typeof(T) == typeof(double))
                value = directory.GetRational(tagNumber).ToDouble();
            else if (typeof(T) == typeof(DateTime))
                value = directory.GetDateTime(tagNumber);
            else
                value = directory.GetString(tagNumber);

            if (value == null)
                return false;
            result = (T)value;
            return true;
        }

        public void Dispose()
        {
        }
    }
}
