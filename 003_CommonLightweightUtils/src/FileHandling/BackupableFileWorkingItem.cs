/*
 * Pairs a tracked item with the descriptor of its file, and provides static helpers that move,
 * copy, restore and delete files described by FileBackupDescriptor. Every helper builds the
 * working path from SourceFilePath and FileName, and the backup path from BackupFilePath and
 * BackupFileName. Backing up moves or copies from the first path to the second; restoring moves
 * the file back. The IEnumerable extensions call the single-file helper in order and stop at the
 * first exception, leaving files already handled where they are.
 */
using System.Collections.Generic;
using System.IO;
using CommonLightweightUtils.DirectoryHandling;

namespace CommonLightweightUtils.FileHandling
{
    /// <summary>
    /// Immutable pair; the repository uses ItemInstance for its collection and FileBackupDescriptor
    /// for the file moves.
    /// </summary>
    public class BackupableFileWorkingItem<T>
    {
        public BackupableFileWorkingItem(T itemInstance, FileBackupDescriptor fileBackupDescriptor)
        {
            ItemInstance = itemInstance;
            FileBackupDescriptor = fileBackupDescriptor;
        }

        public T ItemInstance { get; }
        public FileBackupDescriptor FileBackupDescriptor { get; }
    }

    public static class BackupFileHandler
    {
        public static void MoveToBackup(this IEnumerable<FileBackupDescriptor> backupDescriptors)
        {
            foreach (var backupDescriptor in backupDescriptors)
            {
                MoveToBackup(backupDescriptor);
            }
        }

        public static void MoveToBackup(FileBackupDescriptor backupDescriptor)
        {
            var sourceFullFileName = System.IO.Path.Combine(backupDescriptor.SourceFilePath, backupDescriptor.FileName);
            var backupFullfile = System.IO.Path.Combine(backupDescriptor.BackupFilePath, backupDescriptor.BackupFileName);
            // The backup directory is created on demand because RestoreFile may have removed it
            // after an earlier restore.
            DirectoryHandler.CreateDirectoryIfNotExists(backupDescriptor.BackupFilePath);
            // File.Move throws if a file already sits at the backup path.
            File.Move(sourceFullFileName, backupFullfile);
        }

        /// <summary>
        /// Unlike MoveToBackup, leaves the working file in place and overwrites any existing backup
        /// file.
        /// </summary>
        public static void BackupFile(FileBackupDescriptor backupDescriptor)
        {
            var sourceFullFileName = System.IO.Path.Combine(backupDescriptor.SourceFilePath, backupDescriptor.FileName);
            var backupFullfile = System.IO.Path.Combine(backupDescriptor.BackupFilePath, backupDescriptor.BackupFileName);
            DirectoryHandler.CreateDirectoryIfNotExists(backupDescriptor.BackupFilePath);
            System.IO.File.Copy(sourceFullFileName, backupFullfile, true);
        }

        public static void RestoreFiles(this IEnumerable<FileBackupDescriptor> backupDescriptors)
        {
            foreach (var backupDescriptor in backupDescriptors)
            {
                RestoreFile(backupDescriptor);
            }
        }

        public static void RestoreFile(FileBackupDescriptor backupDescriptor)
        {
            var originalTargetFilename = System.IO.Path.Combine(backupDescriptor.SourceFilePath, backupDescriptor.FileName);
            var backupFullFile = System.IO.Path.Combine(backupDescriptor.BackupFilePath, backupDescriptor.BackupFileName);
            // Recreating the working directory lets a restore succeed even if that directory was
            // removed after the backup.
            DirectoryHandler.CreateDirectoryIfNotExists(backupDescriptor.SourceFilePath);
            File.Move(backupFullFile, originalTargetFilename);
            // Runs only after the move succeeds, so the backup directory is tidied only once its
            // file has left it.
            DirectoryHandler.DeleteDirectoryIfEmpty(backupDescriptor.BackupFilePath);
        }

        public static void SafeDeleteBackupFiles(this IEnumerable<FileBackupDescriptor> backupDescriptors)
        {
            foreach (var backupDescriptor in backupDescriptors)
            {
                SafeDeleteBackupFile(backupDescriptor);
            }
        }

        public static void SafeDeleteBackupFile(FileBackupDescriptor backupDescriptor)
        {
            var backupFullFile = System.IO.Path.Combine(backupDescriptor.BackupFilePath, backupDescriptor.BackupFileName);
            // A missing backup file is not an error, so calling this twice, or after a restore,
            // does nothing.
            if (File.Exists(backupFullFile))
            {
                File.Delete(backupFullFile);
            }
        }
    }
}
