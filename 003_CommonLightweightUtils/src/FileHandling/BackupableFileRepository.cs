/*
 * Tracks the files of one working directory through a caller-owned collection of per-file items,
 * and moves those files to and from a backup directory so a deployment can be undone. Deployment
 * logics call DeployNewWorkingItem or CreateUponNewOrExistingWorkingItem to get a
 * BackupableFileWorkingItem, which pairs the item with a FileBackupDescriptor. They then call
 * MoveToBackup and Restore to move the file and the collection entry together, and CleanupBackup
 * at the end. The collection is changed in place and shared by every logic built on the same
 * repository.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using CommonLightweightUtils.DirectoryHandling;
using CommonLightweightUtils.FileHandling.Revertable;

namespace CommonLightweightUtils.FileHandling
{
    public class BackupableFileRepository<T, TContext>
    {
        private readonly string _workingDirectory;
        private readonly string _backupDirectory;
        /// <summary>
        /// Owned by the caller and changed in place by the add, remove, backup and restore methods;
        /// Remove matches items by the default equality of T.
        /// </summary>
        private readonly Collection<T> _workingItemCollection;
        /// <summary>
        /// Always called with a context whose SourcePath is the working directory, not the caller's
        /// source directory.
        /// </summary>
        private readonly Func<FileDeploymentContext<TContext>, T> _workItemFactoryFunc;
        /// <summary>
        /// Decides which existing collection item stands for a given context.
        /// </summary>
        private readonly Func<T, FileDeploymentContext<TContext>, bool> _workItemMatchPredicate;

        public BackupableFileRepository(string workingDirectory, string backupDirectory, Collection<T> workingItemCollection, Func<FileDeploymentContext<TContext>, T> workItemFactoryFunc, Func<T, FileDeploymentContext<TContext>, bool> workItemMatchPredicate)
        {
            _workingDirectory = workingDirectory;
            _backupDirectory = backupDirectory;
            _workingItemCollection = workingItemCollection;
            _workItemFactoryFunc = workItemFactoryFunc;
            _workItemMatchPredicate = workItemMatchPredicate;
        }

        /// <summary>
        /// SingleOrDefault throws when more than one item matches the context.
        /// </summary>
        private T TryGetWorkingListItem(FileDeploymentContext<TContext> context, out bool found)
        {
            var matchingItems = _workingItemCollection.Where(item => _workItemMatchPredicate(item, context)).ToList();
            found = matchingItems.Count != 0;
            return matchingItems.SingleOrDefault();
        }

        public void AddWorkingListItem(BackupableFileWorkingItem<T> fileWorkingItem)
        {
            _workingItemCollection.Add(fileWorkingItem.ItemInstance);
        }

        public void RemoveWorkingListItem(BackupableFileWorkingItem<T> fileWorkingItem)
        {
            _workingItemCollection.Remove(fileWorkingItem.ItemInstance);
        }

        /// <summary>
        /// Reuses a matching item when one exists (recycled is true), otherwise builds a new one,
        /// but never adds it to the collection; the caller must do that when recycled is false. No
        /// file is copied or moved here.
        /// </summary>
        public BackupableFileWorkingItem<T> CreateUponNewOrExistingWorkingItem(FileDeploymentContext<TContext> context, string uniqueBackupFilename, out bool recycled)
        {
            var workingListItem = TryGetWorkingListItem(context, out recycled);
            if (!recycled) workingListItem = _workItemFactoryFunc(new FileDeploymentContext<TContext>(_workingDirectory, context.FileName, context.ContextItem));
            // The descriptor points from workingDirectory/FileName to
            // backupDirectory/uniqueBackupFilename, so items with the same file name need
            // different backup names to share the backup directory.
            var backupFileHandlingInfo = new FileBackupDescriptor(_workingDirectory, _backupDirectory, context.FileName, uniqueBackupFilename);
            return new BackupableFileWorkingItem<T>(workingListItem, backupFileHandlingInfo);
        }

        /// <summary>
        /// Copies sourceDirectory/FileName into the working directory, builds the item from the
        /// copied location and adds it to the collection.
        /// </summary>
        public BackupableFileWorkingItem<T> DeployNewWorkingItem(string sourceDirectory, FileDeploymentContext<TContext> context, string uniqueBackupFilename)
        {
            var sourceFullFileName = System.IO.Path.Combine(sourceDirectory, context.FileName);
            var workingFileDeploymentInfo = new FileDeploymentContext<TContext>(_workingDirectory, context.FileName, context.ContextItem);
            // File.Copy without overwrite throws IOException when the working file already exists,
            // before any item is built or added.
            System.IO.File.Copy(sourceFullFileName, workingFileDeploymentInfo.FullFilePathAndName);
            var workingItem = _workItemFactoryFunc(workingFileDeploymentInfo);
            _workingItemCollection.Add(workingItem);
            var backupFileHandlingInfo = new FileBackupDescriptor(_workingDirectory, _backupDirectory, context.FileName, uniqueBackupFilename);
            return new BackupableFileWorkingItem<T>(workingItem, backupFileHandlingInfo);
        }

        public void PrepareBackupDirectory()
        {
            DirectoryHandler.CreateDirectoryIfNotExists(_backupDirectory);
        }

        public void UnPrepareBackupDirectory()
        {
            DirectoryHandler.DeleteDirectoryIfEmpty(_backupDirectory);
        }

        public void MoveToBackup(BackupableFileWorkingItem<T> item)
        {
            // The collection entry and the working file leave together; Restore puts them back in
            // the opposite order.
            _workingItemCollection.Remove(item.ItemInstance);
            BackupFileHandler.MoveToBackup(item.FileBackupDescriptor);
        }

        public void Restore(BackupableFileWorkingItem<T> item)
        {
            // The file is moved back before the entry is re-added, so a restore that throws leaves
            // the collection unchanged.
            BackupFileHandler.RestoreFile(item.FileBackupDescriptor);
            _workingItemCollection.Add(item.ItemInstance);
        }

        public void CleanupBackup(BackupableFileWorkingItem<T> item)
        {
            // Touches only the backup copy; after a Restore the backup file is gone and this does
            // nothing.
            BackupFileHandler.SafeDeleteBackupFile(item.FileBackupDescriptor);
        }
    }
}
