using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Runtime.Caching;
using System.Runtime.InteropServices;
using System.Text;
using MileDex.Interop;
using MileDex.Interop.Shell32;
using Icon = System.Drawing.Icon;
using Logger = System.Diagnostics.Logger;

namespace MileDex
{
    /// <summary>
    ///     Various utilities (including native shell calls) related to Folders and Files
    /// </summary>
    public static class FolderUtils
    {
        /// <summary>
        /// Try to create a folder - returns true if the specified folder exists after trying to create it
        /// </summary>
        public static bool TryCreateSubDirectory(string directoryName)
        {
            try
            {
                if (!Directory.Exists(directoryName))
                {
                    Directory.CreateDirectory(directoryName);
                }
            }
            catch (Exception e)
            {
                Logger.WriteError(e);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Deletes a directory and all content
        /// </summary>
        /// <param name="path">Path to delete</param>
        /// <param name="recursive">Optional: Delete based on Directory.Delete(path, recursive)</param>
        /// <param name="deleteFiles">Optional manually delete files before folder.</param>
        /// <returns>TRUE if successful - FALSE otherwise</returns>
        public static bool DeleteDirectory(string path, bool recursive = true, bool deleteFiles = true)
        {
            //check exist
            if (!Directory.Exists(path))
            {
                Logger.WriteWarning("Directory {0} not found", path);
                // Unlike IOExtensions.DeleteDirectory, a missing folder returns false here.
                return false;
            }

            if (deleteFiles)
            {
                if (recursive)
                {
                    DeleteSubfolders(path);
                }
                else
                {
                    // Delete files but not subfolders
                    foreach (var sub in Directory.GetFiles(path))
                    {
                        try
                        {
                            File.Delete(sub);
                        }
                        catch (Exception ex)
                        {
                            Logger.WriteWarning("Could not delete {0}\n{1}", sub, ex);
                        }
                    }
                }

                try
                {
                    Directory.Delete(path, recursive);
                }
                catch (Exception e)
                {
                    Logger.WriteWarning("Could not delete {0}\n{1}", path, e);
                    return false;
                }
            }
            else
            {
                try
                {
                    Directory.Delete(path, recursive);
                }
                catch (Exception ex)
                {
                    // Logged but not returned; the existence check below decides the result.
                    Logger.WriteError("Error deleting directory {0}\n{1}", path, ex);
                }
            }


            //verify that it was actually deleted
            if (Directory.Exists(path))
            {
                Logger.WriteError("Could not delete directory {0} - not empty", path);
                return false;
            }

            return true;
        }

        private static void DeleteSubfolders(string path)
        {
            // Delete files first, then subfolders
            foreach (var sub in Directory.GetFiles(path))
            {
                try
                {
                    File.Delete(sub);
                }
                catch (Exception ex)
                {
                    Logger.WriteWarning( "Could not delete {0}\n{1}", sub, ex);
                }
            }

            // now the sub folders
            foreach (var sub in Directory.GetDirectories(path))
            {
                DeleteSubfolders(sub);

                try
                {
                    // Failures are ignored silently; the top-level existence check reports them.
                    Directory.Delete(sub, true);
                }
                catch ( Exception )
                {
                }
            }
        }


        public static void OpenFolder(string folderPath)
        {
            if (string.IsNullOrWhiteSpace(folderPath)) return;


            //Extract directory path (if matching file path)
            string dirPath = Directory.Exists(folderPath)
                ? folderPath
                : Path.GetDirectoryName(folderPath);

            // http://technet.microsoft.com/en-us/library/bb490954.aspx
            // http://stackoverflow.com/a/13375315
            try
            {
                if (File.Exists(folderPath))
                {
                    // explorer expects "/select," followed by the file path in quotes, which opens
                    // the folder with that file highlighted.
                    const string explorerStr = "/e, /select, \"" + "{0}" + "\"";

                    var psi = new ProcessStartInfo
                    {
                        FileName = "explorer",
                        Arguments = string.Format(explorerStr, folderPath), //NO TRAILING BACKSLASH,
                    };

                    // The returned Process can be null when an existing explorer handles the
                    // request; using accepts null.
                    using (var p = Process.Start(psi))
                    {
                    }
                }
                else
                {
                    // The "explore" verb opens the folder in an Explorer window rather than
                    // running it.
                    var startInfo = new ProcessStartInfo(dirPath)
                    {
                        Verb = "explore"
                    };

                    // Start 
                    using (var p = Process.Start(startInfo))
                    {
                    }
                }
            }
            catch (Exception e)
            {
                    Logger.WriteError(e);
            }
        }


        public static void OpenContainingFolder(string filePath)
        {
            if (filePath == null)
                throw new ArgumentNullException(nameof(filePath));
            try
            {
                string path = Path.GetDirectoryName(filePath);

                // Goes through OpenFolder, which opens this folder itself rather than selecting an
                // item in it.
                OpenFolder(path);
            }
            catch (Exception e)
            {

                Logger.WriteError(e);

            }
        }


        #region Helper

        /// <summary>
        /// Returns a path string shortened to a specified length by inserting an ellipsis between the second path component
        /// and the file name. If the path is already short enough, the path is returned unchanged.
        /// </summary>
        /// <param name="path">The string to be modified.</param>
        /// <param name="maxLength">The maximum length of the modified string (including the ellipsis).</param>
        /// <returns>A string shortened to a specified length by inserting an ellipsis between the second path component
        /// and the file name.</returns>
        public static string ShortenedPath(string path, int maxLength)
        {
            // A null path throws NullReferenceException here.
            if (path.Length <= maxLength) return path;

            maxLength = Math.Min(maxLength, path.Length);

            // PathCompactPathEx writes at most maxLength characters including the terminator, so
            // the result is one shorter than maxLength.
            var buf = new StringBuilder(maxLength);
            NativeMethods.PathCompactPathEx(buf, path, maxLength, 0);
            return buf.ToString();
        }
        #endregion



        #region FileUtils?

        /// <summary>
        /// Get file count in Folder - optional: search sub folders
        /// </summary>
        /// <param name="folder">folder to check</param>
        /// <param name="recurse">search sub folders too?</param>
        /// <returns>number of matches</returns>
        public static int GetFileCount(this string folder, bool recurse = true)
        {
            if (string.IsNullOrEmpty(folder))
                throw new ArgumentException("Invalid folder", nameof(folder));

            if (!Directory.Exists(folder))
                return 0;

            int count = 0;
            var option = recurse ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly;
            var di = new DirectoryInfo(folder);

            try
            {
                //get files from sub folders too
                count = di.GetFiles("*.*", option).Length;
            }
            catch (Exception e)
            {

                Logger.WriteWarning("GetFileCount failed - returning 0.\n" + e.Message);
            }

            return count;
        }


        #region Decompress
        /// <summary>
        /// Given a fileZip file (.e4x)
        /// decompress in targetFolder
        /// optional: removeZipOnSuccess true
        /// folder must exist
        /// </summary>
        /// <param name="zipFilePath">Path to .ZIP file</param>
        /// <param name="targetFolder">Where to decompress to</param>
        /// <param name="removeZipOnSuccess">Optional clean up if OK</param>
        /// <returns>True if OK - false otherwise</returns>
        public static bool UnzipToFolder(string zipFilePath, string targetFolder, bool removeZipOnSuccess = true)
        {
            //validate input
            if (string.IsNullOrEmpty(zipFilePath))
                throw new ArgumentNullException(nameof(zipFilePath));
            if (!File.Exists(zipFilePath))
                throw new FileNotFoundException();
            if (string.IsNullOrEmpty(targetFolder))
                throw new ArgumentNullException(nameof(targetFolder));
            // Only the .e4x extension is accepted, though the content must be a ZIP archive.
            if (Path.GetExtension(zipFilePath)?.ToLower() != ".e4x")
                throw new ArgumentException("ZIP file required as input", nameof(zipFilePath));
            if (!Directory.Exists(targetFolder) )
                throw new DirectoryNotFoundException($"The folder '{targetFolder}' does not exist!");



            bool decompressSuccess = false;

            //Uncompress the ZIP 
            try
            {
                // ExtractToDirectory throws if any entry already exists in the target, so
                // extracting into a folder that is not empty can fail halfway.
                ZipFile.ExtractToDirectory(zipFilePath, targetFolder);

                decompressSuccess = true;

                Logger.WriteInfo($"Successfully unpacked \"{zipFilePath}\"");
            }
            catch ( Exception e)
            {
                Logger.WriteWarning($"Failed unpacking \"{zipFilePath}\":\n{e}");
            }


            //only remove if unpack OK
            if (decompressSuccess && removeZipOnSuccess)
            {
                try
                {
                    File.Delete(zipFilePath);
                }
                catch ( Exception e)
                {
                    Logger.WriteWarning($"Deleting \"{zipFilePath}\" failed\n{e}");
                }
            }

            // A failed delete of the archive still returns true.
            return decompressSuccess;
        }
        #endregion

        #endregion
    }
}
