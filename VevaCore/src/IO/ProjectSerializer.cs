using System;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace VevaCore.IO
{
    /// <summary>
    /// Reads the project archive (a zip file).
    /// </summary>
    public static class ProjectSerializer
    {
        /// <summary>
        /// Copies one entry of the archive into memory; entryPath may use either separator and
        /// start with one. Returns null when the archive has no such entry.
        /// </summary>
        public static MemoryStream ReadMemoryStreamFromZipFileEntry(string archivePath, string entryPath)
        {
            var entryName = entryPath.Replace('\\', '/').TrimStart('/');
            using (var archive = ZipFile.OpenRead(archivePath))
            {
                var entry = archive.Entries.FirstOrDefault(e => string.Equals(e.FullName.Replace('\\', '/'), entryName, StringComparison.OrdinalIgnoreCase));
                if (entry == null)
                    return null;

                var memoryStream = new MemoryStream();
                using (var entryStream = entry.Open())
                    entryStream.CopyTo(memoryStream);
                memoryStream.Position = 0;
                return memoryStream;
            }
        }
    }
}
