namespace UndoRedo.Core.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// Formats the text with the argument cut to at most maxLength characters, e.g. for an
        /// undo description naming an element.
        /// </summary>
        public static string ShortenFormat(this string format, string arg, int maxLength)
        {
            var shortenedArg = arg != null && arg.Length > maxLength ? arg.Substring(0, maxLength) : arg;
            return string.Format(format, shortenedArg);
        }
    }
}
