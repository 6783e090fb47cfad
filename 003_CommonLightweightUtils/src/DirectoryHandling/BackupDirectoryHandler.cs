/*
 * Moves, copies, restores and deletes directories as described by DirectoryBackupDescriptor. The
 * live directory is SourcePath plus DirectoryName, and its backup is BackupPath plus
 * BackupDirectoryName. Each operation creates the needed parent directory first and leaves the
 * file work to DirectoryHandler. The collection overloads handle descriptors in order; an
 * exception stops the loop, and earlier descriptors stay processed.
 */
using System.Collections.Generic;
using System.IO;

namespace CommonLightweightUtils.DirectoryHandling
{
    public static class BackupDirectoryHandler
    {
        public static void MoveToBackup(this IEnumerable<DirectoryBackupDescriptor> backupDescriptors)
        {
            foreach (DirectoryBackupDescriptor backupDescriptor in backupDescriptors)
            {
                MoveToBackup(backupDescriptor);
            }
        }

        /// <summary>
        /// Takes the live directory away. BackupPath is created first so the move has a parent to
        /// land in.
        /// </summary>
        public static void MoveToBackup(DirectoryBackupDescriptor backupDescriptor)
        {
            string sourceDirectory = Path.Combine(backupDescriptor.SourcePath, backupDescriptor.DirectoryName);
            string targetDirectory = Path.Combine(backupDescriptor.BackupPath, backupDescriptor.BackupDirectoryName);
            DirectoryHandler.CreateDirectoryIfNotExists(backupDescriptor.BackupPath);
            DirectoryHandler.OptimizedMoveDirectory(sourceDirectory, targetDirectory);
        }

        /// <summary>
        /// Copies instead of moving, so the live directory stays in place and same-named files
        /// already in the target are overwritten.
        /// </summary>
        public static void BackupDirectory(DirectoryBackupDescriptor backupDescriptor)
        {
            string sourceDirectory = Path.Combine(backupDescriptor.SourcePath, backupDescriptor.DirectoryName);
            string targetDirectory = Path.Combine(backupDescriptor.BackupPath, backupDescriptor.BackupDirectoryName);
            DirectoryHandler.CreateDirectoryIfNotExists(backupDescriptor.BackupPath);
            DirectoryHandler.CopyFullyRecursive(sourceDirectory, targetDirectory);
        }

        public static void RestoreDirectories(this IEnumerable<DirectoryBackupDescriptor> backupDescriptors)
        {
            foreach (DirectoryBackupDescriptor backupDescriptor in backupDescriptors)
            {
                RestoreDirectory(backupDescriptor);
            }
        }

        /// <summary>
        /// Reverses MoveToBackup. Afterwards BackupPath itself is removed if the move left it
        /// empty, and kept if it still holds other entries.
        /// </summary>
        public static void RestoreDirectory(DirectoryBackupDescriptor backupDescriptor)
        {
            string targetDirectory = Path.Combine(backupDescriptor.SourcePath, backupDescriptor.DirectoryName);
            string sourceDirectory = Path.Combine(backupDescriptor.BackupPath, backupDescriptor.BackupDirectoryName);
            DirectoryHandler.CreateDirectoryIfNotExists(backupDescriptor.SourcePath);
            DirectoryHandler.OptimizedMoveDirectory(sourceDirectory, targetDirectory);
            DirectoryHandler.DeleteDirectoryIfEmpty(backupDescriptor.BackupPath);
        }

        public static void DeleteBackupDirectories(this IEnumerable<DirectoryBackupDescriptor> backupDescriptors)
        {
            foreach (DirectoryBackupDescriptor backupDescriptor in backupDescriptors)
            {
                DeleteBackupDirectory(backupDescriptor);
            }
        }

        /// <summary>
        /// Deletes the backup recursively; a missing backup is not an error.
        /// </summary>
        public static void DeleteBackupDirectory(DirectoryBackupDescriptor backupDescriptor)
        {
            string backupDirectoryPath = Path.Combine(backupDescriptor.BackupPath, backupDescriptor.BackupDirectoryName);
            if (Directory.Exists(backupDirectoryPath))
            {
                Directory.Delete(backupDirectoryPath, true);
            }
        }
    }
}
