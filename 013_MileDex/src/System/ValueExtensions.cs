using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Windows.Media;

namespace System
{
    /// <summary>
    /// Comparisons of doubles within a tolerance.
    /// </summary>
    public static class DoubleExtensions
    {
        /// <summary>
        /// What IsZero and IsOne tolerate.
        /// </summary>
        public const double Epsilon = 1e-9;

        public static bool IsZero(this double value) => Math.Abs(value) < Epsilon;

        public static bool IsOne(this double value) => Math.Abs(value - 1) < Epsilon;

        /// <summary>
        /// The default tolerance also covers the rounding of computed angles in degrees.
        /// </summary>
        public static bool IsClose(this double value, double other, double tolerance = 1e-6) => Math.Abs(value - other) <= tolerance;

        public static bool IsEqual(this double value, double other) => value.IsClose(other);

        public static bool IsNotEqual(this double value, double other) => !value.IsEqual(other);

        public static double Squared(this double value) => value * value;

        /// <summary>
        /// Inclusive at both ends.
        /// </summary>
        public static bool IsBetween(this double value, double min, double max) => value >= min && value <= max;

        /// <summary>True when the value has no fractional part, within <see cref="Epsilon"/>.</summary>
        public static bool IsInteger(this double value) => Math.Abs(value - Math.Round(value)) < Epsilon;
    }

    public static class StringExtensions
    {
        public static string RemoveSpaces(this string text) => text.Replace(" ", string.Empty);

        public static string Capitalize(this string text)
            => string.IsNullOrEmpty(text) ? text : char.ToUpper(text[0]) + text.Substring(1);

        /// <summary>
        /// Cuts the text to maxLength characters, the last of them an ellipsis.
        /// </summary>
        public static string Shortened(this string text, int maxLength)
            => text.Length <= maxLength ? text : text.Substring(0, Math.Max(0, maxLength - 1)) + "…";

        /// <summary>
        /// Parses "#RRGGBB" or "#AARRGGBB"; null when the text is no such color.
        /// </summary>
        public static Color? ParseColorFromHex(this string text)
        {
            var hex = text?.TrimStart('#');
            if (hex == null || (hex.Length != 6 && hex.Length != 8) || !uint.TryParse(hex, Globalization.NumberStyles.HexNumber, null, out var value))
                return null;
            if (hex.Length == 6)
                value |= 0xFF000000;
            return Color.FromArgb((byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value);
        }

        public static string ReplaceAny(this string text, IEnumerable<char> oldChars, char newChar)
            => oldChars.Aggregate(text, (current, oldChar) => current.Replace(oldChar, newChar));
    }

    public static class EnumerableExtensions
    {
        public static bool None<T>(this IEnumerable<T> source) => !source.Any();
    }

    public static class EnumExtensions
    {
        /// <summary>
        /// The member's description (its DescriptionAttribute, which a LocalizedDescriptionAttribute
        /// localizes), looked up as a key in the enum assembly's Properties.Resources when that
        /// holds it; the member name when it has no description.
        /// </summary>
        public static string GetLocalizedEnumDescription(this Enum value)
        {
            var description = value.GetAttributeOfType<DescriptionAttribute>()?.Description;
            if (description == null)
                return value.ToString();

            var assembly = value.GetType().Assembly;
            var resourceManager = assembly.GetType(assembly.GetName().Name + ".Properties.Resources")
                ?.GetProperty("ResourceManager", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
                ?.GetValue(null) as ResourceManager;
            return resourceManager?.GetString(description) ?? description;
        }

        /// <summary>
        /// The member's first attribute of type T, or null.
        /// </summary>
        public static T GetAttributeOfType<T>(this Enum value) where T : Attribute
            => value.GetType().GetField(value.ToString())?.GetCustomAttributes(typeof(T), false).OfType<T>().FirstOrDefault();
    }
}
