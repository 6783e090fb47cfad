/*
 * Revertable deployment for a file already in the working directory: nothing is copied, the file
 * is only registered as a working item and can then be moved to and from the backup directory.
 * PerformInitialDeployment must run first, since the other methods pass _fileWorkingItem to the
 * repository. ReDeploy expects an earlier RevertDeployment to have put the file into backup.
 */
using System;
using CommonLightweightUtils.Deployment;

namespace CommonLightweightUtils.FileHandling.Revertable
{
    public class RevertableImportFromWorkingDirectoryFileDeploymentLogic<T, TContext> : IRevertableDeploymentLogic
    {
        private readonly FileDeploymentContext<TContext> _fileDeploymentContext;
        private BackupableFileWorkingItem<T> _fileWorkingItem;
        private readonly BackupableFileRepository<T, TContext> _workingFileRepository;

        public RevertableImportFromWorkingDirectoryFileDeploymentLogic(FileDeploymentContext<TContext> fileDeploymentContext, BackupableFileRepository<T, TContext> workingFileRepository)
        {
            _fileDeploymentContext = fileDeploymentContext;
            _workingFileRepository = workingFileRepository;
        }

        public void PerformInitialDeployment()
        {
            _fileWorkingItem = _workingFileRepository.CreateUponNewOrExistingWorkingItem(_fileDeploymentContext, Guid.NewGuid().ToString(), out var recycled);
            // A recycled item is already in the collection, and Collection<T> would otherwise hold
            // it twice.
            if (!recycled) _workingFileRepository.AddWorkingListItem(_fileWorkingItem);
            _workingFileRepository.PrepareBackupDirectory();
        }

        public void ReDeploy()
        {
            _workingFileRepository.Restore(_fileWorkingItem);
        }

        public void RevertDeployment()
        {
            _workingFileRepository.MoveToBackup(_fileWorkingItem);
        }

        public void Dispose()
        {
            _workingFileRepository.CleanupBackup(_fileWorkingItem);
            _fileWorkingItem = null;
        }
    }
}
