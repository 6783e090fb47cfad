using System.Collections.Generic;
using System.Linq;

namespace System.Runtime.Caching
{
    /// <summary>
    /// Can be used as memory cap
    /// </summary>
    public static class CacheExtensions
    {
        // Based on http://stackoverflow.com/questions/1172903/net-mscorlib-memorycache-purge
        public static void Clear(this ObjectCache cache, string regionName = null)
        {
            // Keys are copied first because removing entries while enumerating the cache would
            // change it mid-loop.
            var allKeys = cache.Select(kvp => kvp.Key).ToList();
            foreach (string t in allKeys)
            {
                cache.Remove(t, regionName);
            }
        }

        /// <summary>
        /// Shared, unsynchronized flag: it only skips re-entrant calls, not parallel ones.
        /// </summary>
        static bool _isTrimming;

        // Wrap the calculation around a flag so that only one process will trim
        // the cache at a time
        public static void Limit(this MemoryCache memoryCache, long maxBytesAllowed, int bytesUsedPerItem, int trimPercent = 30)
        {
            if (_isTrimming)
            {
                return;
            }

            _isTrimming = true;
            // Size is estimated as count times per-item bytes, e.g. 10000 items at 1024 bytes
            // exceeds 8 MB, triggering a 30% trim.
            if ((bytesUsedPerItem * memoryCache.GetCount()) > maxBytesAllowed)
            {
                // Assuming one item is not changing in size,
                // we can just trim the cache based on data alone
                memoryCache.Trim(trimPercent);

                GC.Collect();

                Logger.WriteVerbose(string.Format("MemoryCache trimmed down {0}% and garbage collected", trimPercent));
            }
            // An exception in Trim or the log leaves the flag set, so later calls do nothing.
            _isTrimming = false;
        }
    }
}
