using System.Security.Cryptography;
using System.Text;

namespace System {
    internal static class Extensions {
        internal static string Hash64 (this string value) {
            // A null value throws here.
            byte[] bytes = Encoding.UTF8.GetBytes(value);
            SHA1CryptoServiceProvider sha = new SHA1CryptoServiceProvider();
            byte[] hash = sha.ComputeHash(bytes);
            sha.Clear();
            sha.Dispose();
            // The 20-byte SHA-1 digest always encodes to 28 Base64 characters, ending in one '='.
            return Convert.ToBase64String(hash);
        }
    }
}
