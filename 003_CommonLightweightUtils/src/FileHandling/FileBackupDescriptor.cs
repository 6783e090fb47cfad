/*
 * Immutable set of paths for one backed-up file: the working copy at SourceFilePath/FileName and
 * the backup at BackupFilePath/BackupFileName, so the two file names can differ.
 */
namespace CommonLightweightUtils.FileHandling
{
    public class FileBackupDescriptor
    {
        public FileBackupDescriptor(string sourceFilePath, string backupFilePath, string fileName, string backupFileName)
        {
            SourceFilePath = sourceFilePath;
            BackupFilePath = backupFilePath;
            FileName = fileName;
            BackupFileName = backupFileName;
        }

        public string SourceFilePath { get; }
        public string BackupFilePath { get; }
        public string FileName { get; }
        public string BackupFileName { get; }
    }
}
