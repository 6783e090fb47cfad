/*
 * File-system helpers built on System.IO: conditional create and delete, recursive copy, and a
 * move that falls back to copy-then-delete across drive roots. They also normalise paths for
 * comparison and recursively set or clear attribute flags. The copy and attribute helpers walk the
 * tree depth-first: first the current directory, then its files, then each subdirectory.
 */
using System;
using System.IO;
using System.Linq;

namespace CommonLightweightUtils.DirectoryHandling
{
    public static class DirectoryHandler
    {
        public static void CreateDirectoryIfNotExists(string directoryName)
        {
            if (!Directory.Exists(directoryName))
                Directory.CreateDirectory(directoryName);
        }

        public static void DeleteDirectoryIfEmpty(string directoryName)
        {
            // Removes a directory only when it has no files and no subdirectories; a missing
            // directory is ignored.
            if (Directory.Exists(directoryName) && !Directory.EnumerateFileSystemEntries(directoryName).Any())
                Directory.Delete(directoryName);
        }

        public static void CopyFullyRecursive(string sourceDirectory, string targetDirectory)
        {
            var diSource = new DirectoryInfo(sourceDirectory);
            var diTarget = new DirectoryInfo(targetDirectory);

            CopyFullyRecursive(diSource, diTarget);
        }

        /// <summary>
        /// Same-named target files are overwritten, and files in the target that the source lacks
        /// are left alone.
        /// </summary>
        public static void CopyFullyRecursive(DirectoryInfo source, DirectoryInfo target)
        {
            Directory.CreateDirectory(target.FullName);

            // Copy each file into the new directory.
            foreach (FileInfo fi in source.GetFiles())
            {
                fi.CopyTo(Path.Combine(target.FullName, fi.Name), true);
            }

            // Copy each subdirectory using recursion.
            foreach (DirectoryInfo diSourceSubDir in source.GetDirectories())
            {
                DirectoryInfo nextTargetSubDir = target.CreateSubdirectory(diSourceSubDir.Name);
                CopyFullyRecursive(diSourceSubDir, nextTargetSubDir);
            }
        }

        public static void OptimizedMoveDirectory(string sourceDirectory, string targetDirectory)
        {
            // Example: C:\a to C:\b share the root C:\ and are renamed in one step. C:\a to D:\b
            // have different roots, so the tree is copied and the source is deleted afterwards,
            // which leaves the source intact if the copy throws.
            if (Path.GetPathRoot(sourceDirectory) == Path.GetPathRoot(targetDirectory))
            {
                //directories are on the same drive
                Directory.Move(sourceDirectory, targetDirectory);
            }
            else
            {
                CopyFullyRecursive(sourceDirectory, targetDirectory);
                Directory.Delete(sourceDirectory, true);
            }
        }

        public static string TryGetNormalizedPath(string fileOrPath)
        {
            // Example: C:\Data\Sub\ becomes c:\data\sub. Trailing separators are trimmed and case
            // is folded, so two spellings of one path compare equal as strings.
            return TryNormalizePath(Path.GetFullPath(fileOrPath));
        }

        private static string TryNormalizePath(string path)
        {
            return new Uri(path).LocalPath
                .TrimEnd(Path.DirectorySeparatorChar,
                    Path.AltDirectorySeparatorChar).ToLowerInvariant();
        }

        /// <summary>
        /// Clears only the given flags, keeping all other attributes on each entry.
        /// </summary>
        public static void RemoveAttributesRecursive(DirectoryInfo directoryInfo, FileAttributes attributes)
        {
            // strip existing attributes
            directoryInfo.Attributes &= ~attributes;

            // look for existing files in folder
            foreach (var file in directoryInfo.GetFiles())
                // strip existing attributes
                file.Attributes &= ~attributes;

            // iterate through sub-directories
            foreach (var dir in directoryInfo.GetDirectories())
                RemoveAttributesRecursive(dir, attributes);
        }

        /// <summary>
        /// Sets the given flags on top of whatever attributes each entry already has.
        /// </summary>
        public static void AddAttributesRecursive(DirectoryInfo directoryInfo, FileAttributes attributes)
        {
            // add attributes
            directoryInfo.Attributes |= attributes;

            // look for existing files in folder
            foreach (var file in directoryInfo.GetFiles())
                // add attributes
                file.Attributes |= attributes;

            // iterate through sub-directories
            foreach (var dir in directoryInfo.GetDirectories())
                AddAttributesRecursive(dir, attributes);
        }
    }
}
