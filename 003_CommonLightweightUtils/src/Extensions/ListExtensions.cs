/*
 * Swaps two items in a non-generic IList by finding both positions with IndexOf and writing each
 * item into the other's slot.
 */
using System;
using System.Collections;

namespace CommonLightweightUtils.Extensions
{
    public static class ListExtensions
    {
        public static void Move(this IList source, Object from, Object to)
        {
            int fromIndex = source.IndexOf(from);
            int toIndex = source.IndexOf(to);
            source[toIndex] = from;
            source[fromIndex] = to;
        }
    }
}
