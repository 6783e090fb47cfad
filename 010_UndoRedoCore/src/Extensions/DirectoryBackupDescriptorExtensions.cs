/*
 * Builds an undoable action that removes a set of directories together with their proxy objects
 * from a shared pool. The do step moves every described directory to its backup location and then
 * drops the proxies from the pool. Undo restores the directories and puts the proxies back, and
 * finalization deletes the backups. The OptimizedObservableCollection overload only wraps the pool
 * and forwards to the IUniformedCollection overload, which does all the checks and wiring.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using CommonLightweightUtils.Collections;
using CommonLightweightUtils.Collections.OptimizedObservableCollection;
using CommonLightweightUtils.Collections.Synchronization;
using CommonLightweightUtils.DirectoryHandling;
using UndoRedo.Core.Actions;
using UndoRedo.Core.IO;

namespace UndoRedo.Core.Extensions
{
	public static class DirectoryBackupDescriptorExtensions
	{
		public static UndoableActionBuilder<UndoableDirectoryRemoveRangeContext<TProxy>> ProvideUndoableDirectoryRemoveRange<TProxy>(
			this IEnumerable<DirectoryBackupDescriptor> directoryBackupDescriptors,
			OptimizedObservableCollection<TProxy> directoryProxiesPool,
			IImmutableList<TProxy> directoryProxiesToRemove)

			where TProxy : class
		{
			// Wraps the observable collection with UniformedCollectionFactory so both overloads
			// share one implementation.
			return ProvideUndoableDirectoryRemoveRange(directoryBackupDescriptors, UniformedCollectionFactory.CreateFor(directoryProxiesPool), directoryProxiesToRemove);
		}

		public static UndoableActionBuilder<UndoableDirectoryRemoveRangeContext<TProxy>> ProvideUndoableDirectoryRemoveRange<TProxy>(
			this IEnumerable<DirectoryBackupDescriptor> directoryBackupDescriptors,
			IUniformedCollection<TProxy> directoryProxiesPool,
			IImmutableList<TProxy> directoryProxiesToRemove)

			where TProxy : class
		{
			if (directoryBackupDescriptors == null) throw new ArgumentNullException(nameof(directoryBackupDescriptors));
			if (directoryProxiesPool == null) throw new ArgumentNullException(nameof(directoryProxiesPool));
			if (directoryProxiesToRemove == null) throw new ArgumentNullException(nameof(directoryProxiesToRemove));

			// ToImmutableList enumerates the descriptors once here, so a lazy sequence is not
			// re-evaluated when the action later runs.
			var removeRangeContext = new UndoableDirectoryRemoveRangeContext<TProxy>(
				directoryProxiesPool,
				directoryProxiesToRemove,
				directoryBackupDescriptors.ToImmutableList());

			return UndoableActionBuilderFactory.CreateInUseAwareUndoableActionBuilder(
				removeRangeContext,
				doContext =>
				{
					doContext.DirectoryBackupDescriptors.MoveToBackup();
					doContext.ProxiesVault.RemoveRange(doContext.ProxiesToRemove);

				},
				undoContext =>
				{
					undoContext.DirectoryBackupDescriptors.RestoreDirectories();
					undoContext.ProxiesVault.AddRange(undoContext.ProxiesToRemove);
				},
				finalizationContext => { removeRangeContext.DirectoryBackupDescriptors.DeleteBackupDirectories(); },
				usesContextItemsOnDo: true);
		}
	}
}
