using System;
using System.Globalization;
using VevaCore.Geodesy;

namespace VevaViewModels.Geodesy
{
    /// <summary>
    /// Display forms of geographic coordinates: degrees, minutes and seconds with a hemisphere letter.
    /// </summary>
    public static class Location
    {
        public static string FormatLatitude(double latitude) =>
            Format(latitude, latitude < 0 ? Hemisphere.South : Hemisphere.North);

        public static string FormatLongitude(double longitude) =>
            Format(longitude, longitude < 0 ? Hemisphere.West : Hemisphere.East);

        private static string Format(double value, Hemisphere hemisphere)
        {
            var totalSeconds = Math.Round(Math.Abs(value) * 3600, 2);
            var degrees = (int)(totalSeconds / 3600);
            var minutes = (int)(totalSeconds % 3600 / 60);
            var seconds = Math.Round(totalSeconds - degrees * 3600 - minutes * 60, 2);
            return string.Format(CultureInfo.CurrentCulture, "{0}° {1}' {2:0.##}\" {3}",
                degrees, minutes, seconds, hemisphere.ToString()[0]);
        }
    }
}
