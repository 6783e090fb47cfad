/*
 * Provides SingleOrDefault variants for enumerables and queryables that return default instead of
 * throwing when more than one element matches, plus a count-based SkipLast.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace CommonLightweightUtils.Extensions
{
    public static class LinqExtensions
    {
        public static TSource SingleOrDefaultIfMultiple<TSource>(this IEnumerable<TSource> source)
        {
            // Only the first two elements are read, because two are enough to tell apart none,
            // exactly one, and more than one.
            var firstTwo = source
                .Take(2)
                .ToArray();

            // For example, [7] gives 7, while [] and [7, 8] both give default.
            if (firstTwo.Length != 1)
            {
                return default(TSource);
            }

            return firstTwo[0];
        }

        public static TSource SingleOrDefaultIfMultiple<TSource>(this IEnumerable<TSource> source,
            Func<TSource, bool> predicate)
        {
            return source
                .Where(predicate)
                .SingleOrDefaultIfMultiple();
        }

        public static TSource SingleOrDefaultIfMultiple<TSource>(this IQueryable<TSource> source)
        {
            var firstTwo = source
                .Take(2)
                .ToArray();

            if (firstTwo.Length != 1)
            {
                return default(TSource);
            }

            return firstTwo[0];
        }

        public static TSource SingleOrDefaultIfMultiple<TSource>(this IQueryable<TSource> source,
            Expression<Func<TSource, bool>> predicate)
        {
            return source
                .Where(predicate)
                .SingleOrDefaultIfMultiple();
        }

        public static IEnumerable<T> SkipLast<T>(this IEnumerable<T> source, int count)
        {
            // Counts the source and then takes count minus n items, so 5 items with n = 2 gives
            // the first 3. An n larger than the length makes Take negative, which yields nothing.
            return source.Take(source.Count() - count);
        }
    }
}
