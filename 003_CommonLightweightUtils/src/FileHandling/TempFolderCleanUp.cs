using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace CommonLightweightUtils.FileHandling
{
    public static class TempFolderCleanUp
    {
        /// <summary>
        /// Best effort removal of a temp directory. Will not throw any exceptions but return all paths successfully removed, if the operation succeeded for
        /// all paths it will match the result of Directory.EnumerateFileSystemEntries otherwise the return list will a subset of those paths that was successfully removed.
        /// </summary>
        /// <param name="tempDirectory">The temp directory to be cleaned up</param>
        /// <returns>The list of cleaned up paths.</returns>
        public static List<string> SafeCleanUp(string tempDirectory)
        {
            var allEntries = new List<string>();
            // A missing directory counts as nothing to clean up, not as a failure.
            if (!Directory.Exists(tempDirectory)) return allEntries;
            try
            {
                // Entries are listed before deletion, because afterwards they can no longer be
                // enumerated.
                allEntries = Directory.EnumerateFileSystemEntries(tempDirectory, "*.*", SearchOption.AllDirectories).ToList();
                ForceDeleteDirectory(tempDirectory);
                return allEntries;
            }
            catch
            {
                // On any failure an empty list is returned, even if some entries were already
                // deleted.
                return new List<string>();
            }
        }

        /// <summary>
        /// Method to override/disable the ReadOnly flag. Note that this method assumes that all ACL permissions are set and only attempts to remove the ReadOnly flag.
        /// </summary>
        /// <param name="path">The folder to be deleted.</param>
        private static void ForceDeleteDirectory(string path)
        {
            // Read-only attributes make a recursive delete fail, so the root and every entry are
            // reset to Normal first.
            var directory = new DirectoryInfo(path) {Attributes = FileAttributes.Normal};
            foreach (var info in directory.GetFileSystemInfos("*", SearchOption.AllDirectories))
            {
                info.Attributes = FileAttributes.Normal;
            }

            directory.Delete(true);
        }
    }
}
