using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Tests.MileDex
{
    /// <summary>
    /// Writes a minimal JPEG whose Exif block holds a date and a GPS position.
    /// </summary>
    internal static class ExifJpeg
    {
        public static void Write(string path, string dateTime, (uint deg, uint min, uint sec) latitude, char latitudeRef,
            (uint deg, uint min, uint sec) longitude, char longitudeRef, uint altitudeMeters)
        {
            var tiff = new List<byte> { (byte)'M', (byte)'M', 0, 42 };
            Long(tiff, 8);
            // IFD0 at 8: DateTime (data at 38) and the GPS IFD pointer (58); ends at 38.
            Short(tiff, 2);
            Entry(tiff, 0x0132, 2, 20, 38);
            Entry(tiff, 0x8825, 4, 1, 58);
            Long(tiff, 0);
            tiff.AddRange(Encoding.ASCII.GetBytes(dateTime.PadRight(19).Substring(0, 19)));
            tiff.Add(0);
            // GPS IFD at 58 with five entries; its rationals follow at 124, 148 and 172.
            Short(tiff, 5);
            Entry(tiff, 1, 2, 2, (uint)latitudeRef << 24);
            Entry(tiff, 2, 5, 3, 124);
            Entry(tiff, 3, 2, 2, (uint)longitudeRef << 24);
            Entry(tiff, 4, 5, 3, 148);
            Entry(tiff, 6, 5, 1, 172);
            Long(tiff, 0);
            foreach (var value in new[] { latitude.deg, latitude.min, latitude.sec, longitude.deg, longitude.min, longitude.sec, altitudeMeters })
            {
                Long(tiff, value);
                Long(tiff, 1);
            }

            var app1 = new List<byte>(Encoding.ASCII.GetBytes("Exif\0\0"));
            app1.AddRange(tiff);
            var jpeg = new List<byte> { 0xFF, 0xD8, 0xFF, 0xE1 };
            Short(jpeg, app1.Count + 2);
            jpeg.AddRange(app1);
            jpeg.AddRange(new byte[] { 0xFF, 0xD9 });
            File.WriteAllBytes(path, jpeg.ToArray());
        }

        private static void Entry(List<byte> bytes, int tag, int type, uint count, uint value)
        {
            Short(bytes, tag);
            Short(bytes, type);
            Long(bytes, count);
            Long(bytes, value);
        }

        private static void Short(List<byte> bytes, int value) => bytes.AddRange(new[] { (byte)(value >> 8), (byte)value });

        private static void Long(List<byte> bytes, uint value) => bytes.AddRange(new[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value });
    }
}
