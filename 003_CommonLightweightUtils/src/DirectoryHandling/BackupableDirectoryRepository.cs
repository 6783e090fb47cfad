/*
 * Tracks a caller-supplied collection of items, each tied to a named subdirectory of a working
 * directory, and moves those subdirectories to and from a backup directory. Items are matched to a
 * deployment context by a predicate and built by a factory, so the repository never constructs T
 * itself. DeployNewWorkingItem copies a source tree in and registers the new item.
 * CreateUponNewOrExistingWorkingItem reuses a matching item or builds one without registering it.
 * MoveToBackup and Restore keep collection membership in step with where the directory lives, and
 * PrepareBackupDirectory/UnPrepareBackupDirectory create and remove the backup root around that
 * work.
 */
using CommonLightweightUtils.DirectoryHandling.Deployment;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace CommonLightweightUtils.DirectoryHandling
{
    public class BackupableDirectoryRepository<T, TContext>
    {
        private readonly string _workingDirectory;
        private readonly string _backupDirectory;
        /// <summary>
        /// Supplied by the caller and changed in place by the add, remove, deploy, backup and
        /// restore methods, so the caller sees every change.
        /// </summary>
        private readonly Collection<T> _workingItemCollection;

        private readonly Func<DirectoryDeploymentContext<TContext>, T> _workItemFactoryFunc;
        /// <summary>
        /// Decides whether an existing item belongs to a context; TryGetWorkingListItem expects at
        /// most one item to match.
        /// </summary>
        private readonly Func<T, DirectoryDeploymentContext<TContext>, bool> _workItemMatchPredicate;

        public BackupableDirectoryRepository(string workingDirectory, string backupDirectory, Collection<T> workingItemCollection, Func<DirectoryDeploymentContext<TContext>, T> workItemFactoryFunc, Func<T, DirectoryDeploymentContext<TContext>, bool> workItemMatchPredicate)
        {
            _workingDirectory = workingDirectory;
            _backupDirectory = backupDirectory;
            _workingItemCollection = workingItemCollection;
            _workItemFactoryFunc = workItemFactoryFunc;
            _workItemMatchPredicate = workItemMatchPredicate;
        }

        private T TryGetWorkingListItem(DirectoryDeploymentContext<TContext> context, out bool found)
        {
            // SingleOrDefault throws InvalidOperationException when two or more items match, and
            // yields default when none do.
            var result = _workingItemCollection.SingleOrDefault(item => _workItemMatchPredicate(item, context));

            // A null result is read as "no match", which sends CreateUponNewOrExistingWorkingItem
            // down the factory path.
            found = result != null;
            return result;
        }

        public void AddWorkingListItem(BackupableDirectoryWorkingItem<T> directoryWorkingItem)
        {
            _workingItemCollection.Add(directoryWorkingItem.ItemInstance);
        }

        public void RemoveWorkingListItem(BackupableDirectoryWorkingItem<T> directoryWorkingItem)
        {
            _workingItemCollection.Remove(directoryWorkingItem.ItemInstance);
        }

        /// <summary>
        /// 管理下にあるアイテムを取得します。
        /// </summary>
        /// <param name="context"></param>
        /// <param name="uniqueBackupDirectoryname"></param>
        /// <param name="recycled">取得せずにアイテムを作成した場合はfalseを返します</param>
        /// <returns></returns>
        public BackupableDirectoryWorkingItem<T> CreateUponNewOrExistingWorkingItem(DirectoryDeploymentContext<TContext> context, string uniqueBackupDirectoryname, out bool recycled)
        {
            var itemInstance = TryGetWorkingListItem(context, out recycled);

            if (!recycled)
            {
                // The new item is built from a context rebased onto the working directory and is
                // not added to the collection; AddWorkingListItem does that if needed.
                itemInstance = _workItemFactoryFunc(new DirectoryDeploymentContext<TContext>(_workingDirectory, context.DirectoryName, context.ContextItem));
            }

            // Built the same way whether the item was reused or new, from the context's directory
            // name and the caller's unique backup name.
            var directoryBackupDescriptor = new DirectoryBackupDescriptor(_workingDirectory, _backupDirectory, context.DirectoryName, uniqueBackupDirectoryname);

            return new BackupableDirectoryWorkingItem<T>(itemInstance, directoryBackupDescriptor);
        }

        /// <summary>
        /// アイテム通常のフォルダへ配置し、管理下におきます。
        /// </summary>
        /// <param name="sourceDirectory"></param>
        /// <param name="context"></param>
        /// <param name="uniqueBackupDirectoryname"></param>
        /// <returns></returns>
        public BackupableDirectoryWorkingItem<T> DeployNewWorkingItem(string sourceDirectory, DirectoryDeploymentContext<TContext> context, string uniqueBackupDirectoryname)
        {
            // Only DirectoryName and ContextItem are taken from the caller's context; the root is
            // always the working directory.
            var directoryContext = new DirectoryDeploymentContext<TContext>(_workingDirectory, context.DirectoryName, context.ContextItem);
            DirectoryHandler.CreateDirectoryIfNotExists(directoryContext.FullPath);

            // Copying happens before the factory runs, so the factory sees a populated directory.
            DirectoryHandler.CopyFullyRecursive(sourceDirectory, directoryContext.FullPath);
            var result = _workItemFactoryFunc(directoryContext);

            _workingItemCollection.Add(result);

            var directoryBackupDescriptor = new DirectoryBackupDescriptor(_workingDirectory, _backupDirectory, context.DirectoryName, uniqueBackupDirectoryname);

            return new BackupableDirectoryWorkingItem<T>(result, directoryBackupDescriptor);
        }

        /// <summary>
        /// バックアップフォルダを作成します。
        /// </summary>
        public void PrepareBackupDirectory()
        {
            DirectoryHandler.CreateDirectoryIfNotExists(_backupDirectory);
        }

        public void UnPrepareBackupDirectory()
        {
            // Removes the backup root only when it is empty, so leftover backups keep it in place.
            DirectoryHandler.DeleteDirectoryIfEmpty(_backupDirectory);
        }

        /// <summary>
        /// バックアップフォルダへフォルダを移動させます。
        /// </summary>
        /// <param name="item"></param>
        public void MoveToBackup(BackupableDirectoryWorkingItem<T> item)
        {
            // The item leaves the collection before the move, so if the move throws it is already
            // gone from the collection.
            _workingItemCollection.Remove(item.ItemInstance);

            BackupDirectoryHandler.MoveToBackup(item.DirectoryBackupDescriptor);
        }

        /// <summary>
        /// バックアップフォルダから復帰させます。
        /// </summary>
        /// <param name="item"></param>
        public void Restore(BackupableDirectoryWorkingItem<T> item)
        {
            // The directory is restored first; if that throws, the item is not re-added.
            BackupDirectoryHandler.RestoreDirectory(item.DirectoryBackupDescriptor);

            _workingItemCollection.Add(item.ItemInstance);
        }

        public void CleanupBackup(BackupableDirectoryWorkingItem<T> item)
        {
            // Leaves the collection untouched; only the backup copy is deleted.
            BackupDirectoryHandler.DeleteBackupDirectory(item.DirectoryBackupDescriptor);
        }
    }

    public class BackupableDirectoryWorkingItem<T>
    {
        public BackupableDirectoryWorkingItem(T itemInstance, DirectoryBackupDescriptor directoryBackupDescriptor)
        {
            ItemInstance = itemInstance;
            DirectoryBackupDescriptor = directoryBackupDescriptor;
        }

        public T ItemInstance { get; }
        public DirectoryBackupDescriptor DirectoryBackupDescriptor { get; }
    }
}
