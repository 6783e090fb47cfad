/*
 * Extension helpers for hashing a string, adding to a collection without duplicates, and substring
 * search with a chosen comparison.
 */
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace System {
    public static class Extensions {
        /// <summary>
        /// Hashes the UTF-8 bytes with SHA-1, whose 20-byte digest Base64-encodes to 28 characters,
        /// padding included.
        /// </summary>
        internal static string Hash64 (this string value) {
            byte[] bytes = Encoding.UTF8.GetBytes(value);
            SHA1CryptoServiceProvider sha = new SHA1CryptoServiceProvider();
            byte[] hash = sha.ComputeHash(bytes);
            sha.Clear();
            sha.Dispose();
            return Convert.ToBase64String(hash);
        }

        /// <summary>
        /// Adds the item when the collection does not hold it yet; returns whether it was added.
        /// </summary>
        public static bool AddUnique<T>(this ICollection<T> collection, T item) {
            if (collection.Contains(item))
                return false;
            collection.Add(item);
            return true;
        }

        /// <summary>
        /// IndexOf returns -1 only when there is no match, so an empty value yields 0 and counts as
        /// contained.
        /// </summary>
        public static bool Contains(this string source, string value, StringComparison comparisonType) {
            return source.IndexOf(value, comparisonType) >= 0;
        }
    }
}
