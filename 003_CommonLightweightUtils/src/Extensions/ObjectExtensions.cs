using System.Collections.Generic;
using System.Linq;

namespace CommonLightweightUtils.Extensions
{
    public static class ObjectExtensions
    {
        /// <summary>
        /// Compares with Equals on each argument; null equals only null.
        /// </summary>
        public static bool In<T>(this T instance, params T[] args)
        {
            return args.Any((arg) => Equals(arg, instance));
        }

        /// <summary>
        /// Wraps a single value as a one-item sequence. The value is produced lazily when the
        /// sequence is enumerated.
        /// </summary>
        public static IEnumerable<T> ToEnumerable<T>(this T instance)
        {
            yield return instance;
        }
    }
}
