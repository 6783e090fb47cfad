/*
 * Deploys files into a target that already has content while keeping the former content
 * recoverable. The initial deployment moves the existing working item to backup and deploys the
 * new one. After that, RevertDeployment and ReDeploy swap which of the two items is live by moving
 * one to backup and restoring the other. PerformInitialDeployment must run first, because the
 * other methods use the two items it sets. Dispose cleans up both backups.
 */
using System;
using CommonLightweightUtils.Deployment;

namespace CommonLightweightUtils.FileHandling.Revertable
{
    public class RevertableTargetAlreadyExistsFileDeploymentLogic<T, TContext> : IRevertableDeploymentLogic, IDisposable
    {
        private readonly FileDeploymentContext<TContext> _fileDeploymentContext;
        private readonly string _sourceDirectory;
        private readonly BackupableFileRepository<T, TContext> _workingFileRepository;
        private BackupableFileWorkingItem<T> _formerFileWorkingItem;
        private BackupableFileWorkingItem<T> _newFileWorkingItem;

        public RevertableTargetAlreadyExistsFileDeploymentLogic(FileDeploymentContext<TContext> fileDeploymentContext,
            string sourceDirectory, BackupableFileRepository<T, TContext> workingFileRepository)
        {
            _fileDeploymentContext = fileDeploymentContext;
            _sourceDirectory = sourceDirectory;
            _workingFileRepository = workingFileRepository;
        }

        public void PerformInitialDeployment()
        {
            _formerFileWorkingItem = _workingFileRepository.CreateUponNewOrExistingWorkingItem(_fileDeploymentContext,
                Guid.NewGuid().ToString(), out bool isExistingItem);

            // If the repository already tracked this item, it is taken off the working list before
            // it is backed up.
            if (isExistingItem)
            {
                _workingFileRepository.RemoveWorkingListItem(_formerFileWorkingItem);
            }

            _workingFileRepository.PrepareBackupDirectory();
            BackupFileHandler.MoveToBackup(_formerFileWorkingItem.FileBackupDescriptor);

            _newFileWorkingItem = _workingFileRepository.DeployNewWorkingItem(_sourceDirectory, _fileDeploymentContext,
                Guid.NewGuid().ToString());
        }

        public void ReDeploy()
        {
            _workingFileRepository.MoveToBackup(_formerFileWorkingItem);
            _workingFileRepository.Restore(_newFileWorkingItem);
        }

        public void RevertDeployment()
        {
            _workingFileRepository.MoveToBackup(_newFileWorkingItem);
            _workingFileRepository.Restore(_formerFileWorkingItem);
        }

        public void Dispose()
        {
            // Both backups are cleaned up, and the item references are cleared after each cleanup.
            _workingFileRepository.CleanupBackup(_formerFileWorkingItem);
            _formerFileWorkingItem = null;

            _workingFileRepository.CleanupBackup(_newFileWorkingItem);
            _newFileWorkingItem = null;
        }
    }
}
