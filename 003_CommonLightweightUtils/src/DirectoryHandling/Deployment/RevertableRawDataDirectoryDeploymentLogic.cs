/*
 * Deploys a source directory through a BackupableDirectoryRepository and can undo and redo that
 * deployment. PerformInitialDeployment must run first, because it sets the working item that
 * ReDeploy, RevertDeployment and Dispose all pass to the repository. Deployed contents are marked
 * read-only and hidden. Reverting clears only the read-only flag before moving the item to backup.
 * Dispose cleans up the backup and drops the item.
 */
using System;
using System.IO;
using CommonLightweightUtils.Deployment;

namespace CommonLightweightUtils.DirectoryHandling.Deployment
{
    public class RevertableRawDataDirectoryDeploymentLogic<T, TContext> : IRevertableDeploymentLogic, IDisposable
    {
        private readonly DirectoryDeploymentContext<TContext> _directoryDeploymentContext;
        private readonly string _sourceDirectory;
        private readonly BackupableDirectoryRepository<T, TContext> _workingDirectoryRepository;
        private BackupableDirectoryWorkingItem<T> _directoryWorkingItem;

        public RevertableRawDataDirectoryDeploymentLogic(DirectoryDeploymentContext<TContext> directoryDeploymentContext,
            string sourceDirectory, BackupableDirectoryRepository<T, TContext> workingDirectoryRepository)
        {
            _directoryDeploymentContext = directoryDeploymentContext;
            _sourceDirectory = sourceDirectory;
            _workingDirectoryRepository = workingDirectoryRepository;
        }

        public void PerformInitialDeployment()
        {
            // A new GUID string is generated on every call.
            _directoryWorkingItem =
                _workingDirectoryRepository.DeployNewWorkingItem(_sourceDirectory, _directoryDeploymentContext,
                    Guid.NewGuid().ToString());
            DirectoryHandler.AddAttributesRecursive(new DirectoryInfo(_directoryDeploymentContext.FullPath),
                FileAttributes.ReadOnly | FileAttributes.Hidden);
            _workingDirectoryRepository.PrepareBackupDirectory();
        }

        /// <summary>
        /// Reapplies ReadOnly after restoring, because RevertDeployment cleared it before the move
        /// to backup.
        /// </summary>
        public void ReDeploy()
        {
            _workingDirectoryRepository.Restore(_directoryWorkingItem);
            DirectoryHandler.AddAttributesRecursive(new DirectoryInfo(_directoryDeploymentContext.FullPath),
                FileAttributes.ReadOnly | FileAttributes.Hidden);
        }

        public void RevertDeployment()
        {
            DirectoryHandler.RemoveAttributesRecursive(new DirectoryInfo(_directoryDeploymentContext.FullPath),
                FileAttributes.ReadOnly);
            _workingDirectoryRepository.MoveToBackup(_directoryWorkingItem);
        }

        public void Dispose()
        {
            _workingDirectoryRepository.CleanupBackup(_directoryWorkingItem);
            _directoryWorkingItem = null;
        }
    }
}
