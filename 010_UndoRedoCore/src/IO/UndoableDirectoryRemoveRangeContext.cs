/*
 * Bundles what an undoable removal of directory proxies needs: the collection holding the proxies,
 * the proxies to remove and the directory backup descriptors.
 */
using System.Collections.Immutable;
using CommonLightweightUtils.Collections;
using CommonLightweightUtils.DirectoryHandling;

namespace UndoRedo.Core.IO
{
    public class UndoableDirectoryRemoveRangeContext<TProxy> where TProxy : class
    {
        /// <summary>
        /// Stores the three references as passed, with no checks or copies.
        /// </summary>
        public UndoableDirectoryRemoveRangeContext(IUniformedCollection<TProxy> proxiesVault, IImmutableList<TProxy> proxiesToRemove, IImmutableList<DirectoryBackupDescriptor> directoryBackupDescriptors)
        {
            ProxiesVault = proxiesVault;
            ProxiesToRemove = proxiesToRemove;
            DirectoryBackupDescriptors = directoryBackupDescriptors;
        }

        public IUniformedCollection<TProxy> ProxiesVault { get; }
        public IImmutableList<TProxy> ProxiesToRemove { get; }
        public IImmutableList<DirectoryBackupDescriptor> DirectoryBackupDescriptors { get; }
    }
}
