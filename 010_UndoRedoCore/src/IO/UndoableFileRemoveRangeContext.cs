/*
 * Bundles what an undoable removal of file proxies needs: the collection holding the proxies, the
 * proxies to remove and the file backup descriptors.
 */
using System.Collections.Immutable;
using CommonLightweightUtils.Collections;
using CommonLightweightUtils.FileHandling;

namespace UndoRedo.Core.IO
{
    public class UndoableFileRemoveRangeContext<TProxy> where TProxy : class
    {
        /// <summary>
        /// Stores the three references as passed, with no checks or copies.
        /// </summary>
        public UndoableFileRemoveRangeContext(IUniformedCollection<TProxy> proxiesVault, IImmutableList<TProxy> proxiesToRemove, IImmutableList<FileBackupDescriptor> fileBackupDescriptors)
        {
            ProxiesVault = proxiesVault;
            ProxiesToRemove = proxiesToRemove;
            FileBackupDescriptors = fileBackupDescriptors;
        }

        public IUniformedCollection<TProxy> ProxiesVault { get; }
        public IImmutableList<TProxy> ProxiesToRemove { get; }
        public IImmutableList<FileBackupDescriptor> FileBackupDescriptors { get; }
    }
}
