/*
 * Builds one IRevertableDeploymentLogic per FileDeploymentContext, all sharing a single
 * BackupableFileRepository over the given working directory, backup directory and item collection.
 * The logic type depends on whether a file with the same name already exists in the working
 * directory. In the last overload it also depends on whether the source directory equals the
 * working directory. The returned sequences are lazy LINQ queries, so each enumeration checks the
 * file system again and creates new logic objects.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using CommonLightweightUtils.Deployment;
using CommonLightweightUtils.DirectoryHandling;

namespace CommonLightweightUtils.FileHandling.Revertable
{
    public static class RevertableFileDeploymentLogicFactory
    {
        /// <summary>
        /// Calls workItemInitFunc eagerly, once per context, and gives the repository a factory
        /// that returns those prebuilt items by ContextItem instead of creating new ones.
        /// </summary>
        public static IEnumerable<IRevertableDeploymentLogic> CreateRevertableDeploymentLogics<T, TContext>(
            IEnumerable<FileDeploymentContext<TContext>> fileImportContext,
            Func<FileDeploymentContext<TContext>, T> workItemInitFunc,
            string workingDirectory,
            string backupDirectory,
            Collection<T> workingItemCollection,
            Func<T, FileDeploymentContext<TContext>, bool> workItemMatchPredicate)
        {
            var initItems = new Dictionary<TContext, T>();
            // Materialising the input once ensures the contexts used to prebuild items are the
            // same ones passed on.
            var fileImportContextList = fileImportContext as IList<FileDeploymentContext<TContext>> ?? fileImportContext.ToList();
            foreach (var deploymentContext in fileImportContextList)
            {
                var initItem = workItemInitFunc(deploymentContext);
                // Dictionary.Add throws ArgumentException when two contexts share a ContextItem,
                // and ArgumentNullException for a null reference ContextItem.
                initItems.Add(deploymentContext.ContextItem, initItem);
            }

            return CreateRevertableDeploymentLogics(
                fileImportContextList,
                workingDirectory,
                backupDirectory,
                workingItemCollection,
                ctx => initItems[ctx.ContextItem],
                workItemMatchPredicate);
        }

        /// <summary>
        /// Here backupDirectory comes before workingDirectory, unlike the other overloads. Only two
        /// logic types are chosen. An existing target gives
        /// RevertableTargetAlreadyExistsFileDeploymentLogic, a missing one gives
        /// RevertableNonExistingTargetFileDeploymentLogic, and both receive the context's own
        /// SourcePath.
        /// </summary>
        public static IEnumerable<IRevertableDeploymentLogic> CreateRevertableDeploymentLogicsZip<T, TContext>(
            IEnumerable<FileDeploymentContext<TContext>> fileImportContext,
            string backupDirectory,
            string workingDirectory,
            Collection<T> workingItemCollection,
            Func<FileDeploymentContext<TContext>, T> workItemFactoryFunc,
            Func<T, FileDeploymentContext<TContext>, bool> workItemMatchPredicate)
        {
            var initContexts = fileImportContext.Select(
                    deploymentContext => new
                    {
                        SourceDirectory = DirectoryHandler.TryGetNormalizedPath(deploymentContext.SourcePath),
                        TargetFullFilename = System.IO.Path.Combine(workingDirectory, deploymentContext.FileName),
                        BackupDirectory = backupDirectory,
                        ContextItem = deploymentContext
                    })
                .Select(
                    info => new
                    {
                        Info = info,
                        FileWithSameNameAlreadyExistsInTarget = System.IO.File.Exists(info.TargetFullFilename),
                        IsZipImport = false
                    }
                )
                ;

            var workingFileMetaData = new BackupableFileRepository<T, TContext>(workingDirectory, backupDirectory, workingItemCollection, workItemFactoryFunc, workItemMatchPredicate);

            var revertableFileDeploymentLogics = initContexts.Select(
                x => x.FileWithSameNameAlreadyExistsInTarget
                        ? (IRevertableDeploymentLogic) new RevertableTargetAlreadyExistsFileDeploymentLogic<T, TContext>(x.Info.ContextItem, x.Info.ContextItem.SourcePath, workingFileMetaData)
                        : new RevertableNonExistingTargetFileDeploymentLogic<T, TContext>(x.Info.ContextItem, x.Info.ContextItem.SourcePath, workingFileMetaData));
            return revertableFileDeploymentLogics;
        }

        /// <summary>
        /// Same inputs as the first overload, except that the repository's factory builds items on
        /// demand instead of returning prebuilt ones.
        /// </summary>
        public static IEnumerable<IRevertableDeploymentLogic> CreateRevertableDeploymentLogics<T, TContext>(
            IEnumerable<FileDeploymentContext<TContext>> fileImportContext,
            string workingDirectory,
            string backupDirectory,
            Collection<T> workingItemCollection,
            Func<FileDeploymentContext<TContext>, T> workItemFactoryFunc,
            Func<T, FileDeploymentContext<TContext>, bool> workItemMatchPredicate)
        {
            // Source and working paths are normalised for the comparison only, which ignores case
            // using the current culture; files are copied from the source path as given.
            var initContexts = fileImportContext.Select(
                    deploymentContext => new 
                    {
                        SourceDirectory = DirectoryHandler.TryGetNormalizedPath(deploymentContext.SourcePath),
                        TargetDirectory = DirectoryHandler.TryGetNormalizedPath(workingDirectory),
                        TargetFullFilename = System.IO.Path.Combine(workingDirectory, deploymentContext.FileName),
                        BackupDirectory = backupDirectory,
                        ContextItem = deploymentContext
                    })
                .Select(
                    info => new
                    {
                        Info = info,
                        FileWithSameNameAlreadyExistsInTarget = System.IO.File.Exists(info.TargetFullFilename),
                        SameSourceAndTargetDirectory = string.Equals(info.SourceDirectory, info.TargetDirectory, StringComparison.CurrentCultureIgnoreCase)
                    }
                )
                ;

            // One repository for all files, so every logic shares the collection and the backup
            // directory.
            var workingFileMetaData = new BackupableFileRepository<T, TContext>(workingDirectory, backupDirectory, workingItemCollection, workItemFactoryFunc, workItemMatchPredicate);
            // A missing target gives RevertableNonExistingTargetFileDeploymentLogic, which copies
            // the file in. An existing target with a different source directory gives
            // RevertableTargetAlreadyExistsFileDeploymentLogic. An existing target whose source is
            // the working directory gives RevertableImportFromWorkingDirectoryFileDeploymentLogic,
            // which copies nothing. Normalised paths that differ only in letter case count as the
            // same directory.
            var revertableFileDeploymentLogics = initContexts.Select(
                    x => !x.FileWithSameNameAlreadyExistsInTarget
                        ? (IRevertableDeploymentLogic) new RevertableNonExistingTargetFileDeploymentLogic<T, TContext>(x.Info.ContextItem, x.Info.ContextItem.SourcePath, workingFileMetaData)
                        : (!x.SameSourceAndTargetDirectory
                        ? (IRevertableDeploymentLogic) new RevertableTargetAlreadyExistsFileDeploymentLogic<T, TContext>(x.Info.ContextItem, x.Info.ContextItem.SourcePath, workingFileMetaData)
                        : new RevertableImportFromWorkingDirectoryFileDeploymentLogic<T, TContext>(x.Info.ContextItem, workingFileMetaData))
                );
            return revertableFileDeploymentLogics;
        }
    }
}
