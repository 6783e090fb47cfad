using System;
using System.Collections.Generic;
using System.Linq;


namespace System.IO
{
    public static class IOExtensions
    {
        /// <summary>
        /// A generator to return all files from a path using C#
        /// </summary>
        /// <param name="path">Both the folder and the file pattern</param>
        /// <param name="checkFile">Callback to verify file if added to result. Returning TRUE means the file passes</param>
        /// <returns>A list of file paths</returns>
        public static IEnumerable<string> GetAllFiles( string path, Func<FileInfo, bool>  checkFile = null )
        {
// ReSharper disable once RedundantNameQualifier
            return IOExtensions.GetAllFiles( path, SearchOption.AllDirectories, checkFile );
        }


        /// <summary>
        /// A generator to return all files from a path using C#
        /// </summary>
        /// <param name="path">Both the folder and the file pattern</param>
        /// <param name="options">Options to control search</param>
        /// <param name="checkFile">Callback to verify file if added to result. Returning TRUE means the file passes</param>
        /// <returns>A list of file paths</returns>
        public static IEnumerable<string> GetAllFiles( string path, SearchOption options, Func<FileInfo, bool> checkFile = null )
        {
            // Path.GetDirectoryName returns null for a root such as "C:\", so a bare root yields
            // nothing rather than searching the drive.
            string dir = Path.GetDirectoryName( path );
            if ( dir == null || !Directory.Exists( dir ) )
            {
                // Nothing runs until the sequence is enumerated, so a missing folder gives an
                // empty sequence and not an exception.
                yield break;
            }

            //filter on file part
            string filter = Path.GetFileName( path );
            // A path ending in a separator has an empty file part, so "*.*" matches every file in
            // that folder.
            if ( string.IsNullOrEmpty( filter ) )
                filter = "*.*";

            //Check for match on Root - FORCE Top directory!
            if ( Path.GetPathRoot( path ) == dir )
            {
                // A pattern directly under a drive root is never searched recursively, whatever
                // options the caller passed.
                options = SearchOption.TopDirectoryOnly;
            }

            // All matches are collected up front, so a long recursive search happens on the first
            // MoveNext and not lazily per file.
            var files = Directory.GetFiles( dir, filter, options );

            foreach ( var file in files )
            {
                // Each matching file builds a FileInfo only when a callback is given; with no
                // callback every match passes.
                var check = ( checkFile == null || checkFile( new FileInfo( file ) ) );
                if ( check )
                    yield return file;
            }
        }

        /// <summary>
        /// Gets the last directory part of a path. 
        /// Taken from http://stackoverflow.com/questions/10145599/find-parent-directory-of-this-directory-net#answer-10145641
        /// </summary>
        /// <param name="folder"></param>
        /// <returns></returns>
        public static string GetLastDirectoryPart( string folder )
        {
            // Null, empty or whitespace input gives null, not an empty string.
            if ( string.IsNullOrWhiteSpace( folder ) ) return null;

            //last directory part of folder
            int s = folder.LastIndexOf( Path.DirectorySeparatorChar );
            // Only the platform separator is looked for; a path using '/' alone gives null.
            if ( s == -1 ) return null;

            // A trailing separator gives an empty string, e.g. "C:\a\b\" gives "" and not "b".
            return folder.Substring( s + 1 );
        }

        /// <summary>
        /// Deletes a given file and the %ParentDir% if empty.
        /// </summary>
        /// <param name="filePath">Path to file</param>
        /// <returns>True if file was deleted - else false</returns>
        public static bool DeleteFileAndParentFolderIfEmpty( string filePath )
        {
            // The result only says whether the file was deleted; a failure to remove the parent
            // folder does not change it.
            bool fileDeleted = false;
            try
            {
                File.Delete( filePath );
                // Set before the parent cleanup so the file deletion still counts if that step
                // throws.
                fileDeleted = true;
                // Only the immediate parent is removed, and only when nothing else is left in it.
                DeleteFolderIfEmpty(Path.GetDirectoryName(filePath));
            }
            catch ( Exception ex )
            {
// ReSharper disable once UnusedVariable
                string message = ex.Message;
            }
            return fileDeleted;
        }


        public static void DeleteFolderIfEmpty(string folder)
        {
            if (string.IsNullOrWhiteSpace(folder)) return;
            if (!Directory.Exists(folder)) return;
            // Any file or subfolder, hidden ones included, keeps the folder.
            if (Directory.EnumerateFileSystemEntries(folder).Any()) return;

            //if we get here the directory must be empty
            try
            {
                // Remove fileAttributes from directory and all the files of the directory
                RemoveFileAttributes(new DirectoryInfo(folder), FileAttributes.ReadOnly);

                // Non-recursive delete, so anything created after the emptiness check makes this
                // throw and it is only logged.
                Directory.Delete(folder);
            }
            catch (Exception e)
            {
                Logger.WriteError(e);
            }
        }

        /// <summary>
        /// Utility to add specific flags to a directory and all it's contents
        /// </summary>
        /// <param name="fileAttributes"></param>
        public static void AddFileAttributes(DirectoryInfo dInfo, FileAttributes fileAttributes)
        {
            // Sets the flags on the folder itself, every file and every subfolder, recursively.
            UpdateFileAttributes(dInfo, fileAttributes, true);
        }

        /// <summary>
        /// Utility to remove specific flags to a directory and all it's contents
        /// </summary>
        /// <param name="fileAttributes"></param>
        public static void RemoveFileAttributes(DirectoryInfo dInfo, FileAttributes fileAttributes)
        {
            // Clears the flags on the folder itself, every file and every subfolder, recursively.
            UpdateFileAttributes(dInfo, fileAttributes, false);
        }

        /// <summary>
        /// Updates the file attributes.
        /// </summary>
        /// <param name="dInfo">The d information.</param>
        /// <param name="fileAttributes">The file attributes.</param>
        /// <param name="add">if set to <c>true</c> [add].</param>
        private static void UpdateFileAttributes(DirectoryInfo dInfo, FileAttributes fileAttributes, bool add)
        {
            // Recursively remove files attributes
            // Credits: http://stackoverflow.com/a/19169550

            if (add)
                dInfo.Attributes |= fileAttributes;
            else
                dInfo.Attributes &= ~fileAttributes;

            // Only files directly in this folder; deeper levels are reached through the recursion
            // below.
            foreach (var fsi in dInfo.GetFiles())
            {
                if (add)
                    fsi.Attributes |= fileAttributes;
                else
                    fsi.Attributes &= ~fileAttributes;
            }

            foreach (var info in dInfo.GetDirectories())
            {
                UpdateFileAttributes(info, fileAttributes, add);
            }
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
                Logger.WriteWarning($"Directory {path} not found");
                // A folder that is already gone counts as a successful delete here.
                return true;
            }

            if (deleteFiles)
            {
                if (recursive)
                {
                    // Files are removed one by one first so a locked file is logged and skipped
                    // instead of aborting the whole delete.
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
                            Logger.WriteWarning($"Could not delete {sub}\n{ex}");
                        }
                    }
                }

                try
                {
                    // With recursive false this fails whenever subfolders remain, since only the
                    // files were removed.
                    Directory.Delete(path, recursive);
                }
                catch (Exception e)
                {
                    Logger.WriteWarning($"Could not delete {path}\n{e}");
                    // Only this branch returns early on failure; the branch below falls through to
                    // the existence check.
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
                    Logger.WriteError($"Error deleting directory {path}\n{ex}");
                }
            }


            //verify that it was actually deleted
            if (Directory.Exists(path))
            {
                // Final check decides the result in both branches, so a partial delete always
                // reports false.
                Logger.WriteError($"Could not delete directory {path} - not empty");
                return false;
            }

            return true;

        }

        #region Subfolders
        /// <summary>
        /// Depth first: each subfolder is emptied before it is deleted, so one failure stays inside
        /// that subtree.
        /// </summary>
        private static void DeleteSubfolders(string path)
        {
            // Delete files first, then subfolders
            foreach (var sub in Directory.GetFiles(path))
            {
                try
                {
                    File.Delete(sub);
                }
                catch ( Exception ex )
                {
                    Logger.WriteWarning($"Could not delete {sub}\n{ex}");
                }
            }

            // now the sub folders
            foreach (var sub in Directory.GetDirectories(path))
            {
                DeleteSubfolders(sub);

                try
                {
                    Directory.Delete(sub, true);
                }
                catch (Exception e)
                {
                    // Logged once, since the same error can come up again at every level of a deep
                    // tree.
                    Logger.WriteErrorOnce(e);
                }
            }
        }
        #endregion

        #region Copy

        /// <summary>
        /// Copy directory (recursive)
        /// </summary>
        /// <param name="sourceDirName">source</param>
        /// <param name="destDirName">target</param>
        /// <param name="copySubDirs">default TRUE - copy sub folders and their files too</param>
        public static void CopyDirectory(string sourceDirName, string destDirName, bool copySubDirs = true)
        {
            // Get the subdirectories for the specified directory.
            DirectoryInfo dir = new DirectoryInfo(sourceDirName);

            if (!dir.Exists)
            {
                // The source must exist; a missing destination is created instead.
                throw new DirectoryNotFoundException($"Source directory does not exist or could not be found: {sourceDirName}");
            }

            if ( !Directory.Exists(destDirName) )
            {
                Directory.CreateDirectory( destDirName);
            }


            // Get the files in the directory and copy them to the new location.
            FileInfo[] files = dir.GetFiles();
            foreach (FileInfo file in files)
            {
                string tempPath = Path.Combine(destDirName, file.Name);
                // overwrite is false, so copying onto a file that already exists throws and leaves
                // the copy half done.
                file.CopyTo(tempPath, false);
            }

            // If copying subdirectories, copy them and their contents to new location.
            if ( copySubDirs )
            {
                DirectoryInfo[] dirs = dir.GetDirectories();
                                             
                foreach (DirectoryInfo subdir in dirs)
                {
                    string tempPath = Path.Combine(destDirName, subdir.Name);
                    // Always recurses with copySubDirs true, so the whole tree below is copied.
                    CopyDirectory(subdir.FullName, tempPath, true);
                }
            }
        }
        #endregion

        /// <summary>
        /// Given a directory - will find an available unique directory version.
        /// If not found will attach "_1" "_2" .... etc until an available directory name is found.
        /// </summary>
        /// <param name="oldDirectoryName">Full path to a directory</param>
        /// <param name="createDirectory">Optional - if specified will immediately create the found labeled directory</param>
        /// <returns>Valid unique directory - not currently used by any process</returns>
        public static string GetUniqueDirectory(string oldDirectoryName, bool createDirectory = false)
        {
            // Null or blank input throws instead of probing the current directory.
            if (string.IsNullOrWhiteSpace(oldDirectoryName)) throw new ArgumentException();

            int i = 1;
            string newDir = oldDirectoryName;

            //Keep trying until we get a directory name that isn't in use
            while (Directory.Exists(newDir))
            {
                // The suffix is added to the original name each time, giving "x_1", "x_2" and not
                // "x_1_2".
                newDir = oldDirectoryName + "_" + i;
                i++;
            }
            //by the end of the while loop, we have ourselves a directory that isn't in use at the moment



            //+2020-10-26 create the directory
            if (createDirectory)
            {
                try
                {
                    // Another process can take the name between the check and this call;
                    // CreateDirectory on an existing folder does not throw, so that goes
                    // unnoticed.
                    Directory.CreateDirectory(newDir);
                }
                catch (Exception ex)
                {
                    Logger.WriteError($"Could not create directory {newDir}\n{ex.Message}");
                }
            }


            // Returned even when creation failed and was only logged.
            return newDir;

        }



    }
}
