/*
 * Immutable description of one directory and its backup: the directory lives at
 * SourcePath/DirectoryName and its backup at BackupPath/BackupDirectoryName.
 */
namespace CommonLightweightUtils.DirectoryHandling
{
    public class DirectoryBackupDescriptor
    {
        /// <summary>
        /// No argument is checked here; null parts surface later when the paths are combined.
        /// </summary>
        public DirectoryBackupDescriptor(string sourcePath, string backupPath, string directoryName, string backupDirectoryName)
        {
            SourcePath = sourcePath;
            BackupPath = backupPath;
            DirectoryName = directoryName;
            BackupDirectoryName = backupDirectoryName;
        }

        public string SourcePath { get; }
        public string BackupPath { get; }
        public string DirectoryName { get; }
        public string BackupDirectoryName { get; }
    }
}
