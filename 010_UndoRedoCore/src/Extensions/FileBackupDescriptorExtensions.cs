/*
 * Builds an undoable action that removes a set of files along with their proxies from a proxy
 * vault. Do moves each described file to backup before removing the proxies, and undo restores the
 * files before re-adding the proxies. Finalization deletes the backup files through
 * SafeDeleteBackupFiles. The OptimizedObservableCollection overload wraps the pool and delegates
 * to the IUniformedCollection overload.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using CommonLightweightUtils.Collections;
using CommonLightweightUtils.Collections.OptimizedObservableCollection;
using CommonLightweightUtils.Collections.Synchronization;
using CommonLightweightUtils.FileHandling;
using UndoRedo.Core.Actions;
using UndoRedo.Core.IO;

namespace UndoRedo.Core.Extensions
{
	public static class FileBackupDescriptorExtensions
	{
		public static UndoableActionBuilder<UndoableFileRemoveRangeContext<TProxy>> ProvideUndoableFileRemoveRange<TProxy>(
			this IEnumerable<FileBackupDescriptor> fileBackupDescriptors,
			OptimizedObservableCollection<TProxy> fileProxiesPool,
			IImmutableList<TProxy> fileProxiesToRemove)

			where TProxy : class
		{
			return ProvideUndoableFileRemoveRange(fileBackupDescriptors, UniformedCollectionFactory.CreateFor(fileProxiesPool), fileProxiesToRemove);
		}

		public static UndoableActionBuilder<UndoableFileRemoveRangeContext<TProxy>> ProvideUndoableFileRemoveRange<TProxy>(
			this IEnumerable<FileBackupDescriptor> fileBackupDescriptors,
			IUniformedCollection<TProxy> fileProxiesVault,
			IImmutableList<TProxy> fileProxiesToRemove)

			where TProxy : class
		{
			if (fileBackupDescriptors == null) throw new ArgumentNullException(nameof(fileBackupDescriptors));
			if (fileProxiesVault == null) throw new ArgumentNullException(nameof(fileProxiesVault));
			if (fileProxiesToRemove == null) throw new ArgumentNullException(nameof(fileProxiesToRemove));

			// The descriptors are materialized into an immutable list once, so the do, undo and
			// finalization steps all see the same files even if the source sequence is lazy.
			var fileRemoveRangeContext = new UndoableFileRemoveRangeContext<TProxy>(
				fileProxiesVault,
				fileProxiesToRemove,
				fileBackupDescriptors.ToImmutableList());

			return UndoableActionBuilderFactory.CreateInUseAwareUndoableActionBuilder(
				fileRemoveRangeContext,
				doContext =>
				{
					doContext.FileBackupDescriptors.MoveToBackup();
					doContext.ProxiesVault.RemoveRange(doContext.ProxiesToRemove);

				},
				undoContext =>
				{
					// Undo reverses do step by step: the files come back first, then the proxies
					// that stood for them.
					undoContext.FileBackupDescriptors.RestoreFiles();
					undoContext.ProxiesVault.AddRange(undoContext.ProxiesToRemove);
				},
				finalizationContext => { fileRemoveRangeContext.FileBackupDescriptors.SafeDeleteBackupFiles(); },
				usesContextItemsOnDo: true);
		}
	}
}
