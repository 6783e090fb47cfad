/*
 * Revertable deployment for a file not yet present in the working directory.
 * PerformInitialDeployment copies it from the source directory and registers its item;
 * RevertDeployment moves it to a GUID-named backup and drops the item. ReDeploy moves it back and
 * re-adds the item, and Dispose deletes any remaining backup file. All methods share
 * _fileWorkingItem, so PerformInitialDeployment must come first.
 */
using System;
using CommonLightweightUtils.Deployment;

namespace CommonLightweightUtils.FileHandling.Revertable
{
    public class RevertableNonExistingTargetFileDeploymentLogic<T, TContext> : IRevertableDeploymentLogic
    {
        private readonly FileDeploymentContext<TContext> _fileDeploymentContext;
        private readonly string _sourceDirectory;
        private readonly BackupableFileRepository<T, TContext> _workingFileRepository;
        private BackupableFileWorkingItem<T> _fileWorkingItem;

        public RevertableNonExistingTargetFileDeploymentLogic(FileDeploymentContext<TContext> fileDeploymentContext, string sourceDirectory, BackupableFileRepository<T, TContext> workingFileRepository)
        {
            _fileDeploymentContext = fileDeploymentContext;
            _sourceDirectory = sourceDirectory;
            _workingFileRepository = workingFileRepository;
        }

        public void PerformInitialDeployment()
        {
            // A new GUID per deployment keeps same-named files from colliding in the shared backup
            // directory.
            _fileWorkingItem = _workingFileRepository.DeployNewWorkingItem(_sourceDirectory, _fileDeploymentContext, Guid.NewGuid().ToString());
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
