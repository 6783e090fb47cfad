/*
 * Extension methods that wrap collection edits (merge, add, remove, range add and remove, replace,
 * per-item callbacks) into UndoableActionBuilder instances. Apart from the per-item callbacks,
 * each method passes its context to
 * UndoableActionBuilderFactory.CreateInUseAwareUndoableActionBuilder. It supplies a do delegate,
 * an inverse undo delegate and a finalization delegate that disposes the items which implement
 * IDisposable. The remove and replace builders pass true as the last argument, while the merge and
 * add builders leave it out.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using CommonLightweightUtils.Collections;
using CommonLightweightUtils.Collections.OptimizedObservableCollection;
using CommonLightweightUtils.Collections.Synchronization;
using UndoRedo.Core.Actions;
using UndoRedo.Core.Additional;

namespace UndoRedo.Core.Extensions
{
	/// <summary>
	/// provides utility methods that helps to create undoable actions regarding collection items manipulations.
	/// </summary>
	public static class UndoableCollectionExtensions
	{
		public static UndoableActionBuilder<UndoableCollectionMergeInteraction<T>> ProvideUndoableMerge<T>(
			this OptimizedObservableCollection<T> collection,
			IImmutableList<T> itemsToMerge,
			IEqualityComparer<T> equalityComparer)
			where T : class
		{
			if (collection == null) throw new ArgumentNullException(nameof(collection));
			if (itemsToMerge == null) throw new ArgumentNullException(nameof(itemsToMerge));
			if (equalityComparer == null) throw new ArgumentNullException(nameof(equalityComparer));

			// The merge runs against a uniformed wrapper of the collection; the merge logic and
			// its revert live in UndoableCollectionMergeInteraction.
			var mergeInteraction = new UndoableCollectionMergeInteraction<T>(UniformedCollectionFactory.CreateFor(collection), itemsToMerge, equalityComparer);

			// Finalization disposes the items that were offered for merging, not the collection's
			// existing items.
			return UndoableActionBuilderFactory.CreateInUseAwareUndoableActionBuilder(
				mergeInteraction,
				doContext => { doContext.Merge(); },
				undoContext => { undoContext.RevertMerge(); },
				context => { context.ItemsToMerge.FinalizeItems(); });
		}

		public static UndoableActionBuilder<T> ProvideUndoableAdd<T>(this ICollection<T> collection, T itemToAdd)
			where T : class
		{
			if (collection == null) throw new ArgumentNullException(nameof(collection));
			if (itemToAdd == null) throw new ArgumentNullException(nameof(itemToAdd));

			// Do adds the item and undo removes it; finalization disposes the added item itself
			// when it is IDisposable.
			return UndoableActionBuilderFactory.CreateInUseAwareUndoableActionBuilder(
				itemToAdd,
				collection.Add,
				item => { collection.Remove(item); },
				finalizationItem => finalizationItem.FinalizeItem());
		}

		public static UndoableActionBuilder<T> ProvideUndoableRemove<T>(this ICollection<T> collection, T itemToRemove)
			where T : class
		{
			if (collection == null) throw new ArgumentNullException(nameof(collection));
			if (itemToRemove == null) throw new ArgumentNullException(nameof(itemToRemove));

			// The roles are mirrored from ProvideUndoableAdd: do removes, undo re-adds, and
			// finalization disposes the removed item.
			return UndoableActionBuilderFactory.CreateInUseAwareUndoableActionBuilder(
				itemToRemove,
				item => { collection.Remove(item); },
				collection.Add,
				finalizationItem => finalizationItem.FinalizeItem(),
				true);
		}

		/// <summary>
		/// Requires T to be a reference type, unlike the OptimizedObservableCollection overload of
		/// the same name, and hands the whole list to AddRange and RemoveRange in one call each.
		/// </summary>
		public static UndoableActionBuilder<IImmutableList<T>> ProvideUndoableAddRange<T>(this IUniformedCollection<T> collection, IImmutableList<T> itemsToAdd)
			where T : class
		{
			if (collection == null) throw new ArgumentNullException(nameof(collection));
			if (itemsToAdd == null) throw new ArgumentNullException(nameof(itemsToAdd));
			return UndoableActionBuilderFactory.CreateInUseAwareUndoableActionBuilder(
				itemsToAdd,
				collection.AddRange,
				collection.RemoveRange,
				finalizationItems => finalizationItems.FinalizeItems());
		}

		public static UndoableActionBuilder<IImmutableList<T>> ProvideUndoableRemoveRange<T>(this IUniformedCollection<T> collection, IImmutableList<T> itemsToRemove)
			where T : class
		{
			if (collection == null) throw new ArgumentNullException(nameof(collection));
			if (itemsToRemove == null) throw new ArgumentNullException(nameof(itemsToRemove));
			return UndoableActionBuilderFactory.CreateInUseAwareUndoableActionBuilder(
				itemsToRemove,
				collection.RemoveRange,
				collection.AddRange,
				finalizationItems => finalizationItems.FinalizeItems(),
				true);
		}

		/// <summary>
		/// Builds directly on UndoableActionBuilder rather than the in-use-aware factory, so there
		/// is no finalization and nothing is disposed.
		/// </summary>
		public static UndoableActionBuilder<IImmutableList<T>> ProvideUndoableForEach<T>(this IImmutableList<T> scopeCollection,
			Action<T> onDo,
			Action<T> onUndo)
		{
			if (scopeCollection == null) throw new ArgumentNullException(nameof(scopeCollection));
			if (onDo == null) throw new ArgumentNullException(nameof(onDo));
			if (onUndo == null) throw new ArgumentNullException(nameof(onUndo));
			return new UndoableActionBuilder<IImmutableList<T>>(scopeCollection)
				.WithDoAction(
					doScope =>
					{
						foreach (var item in doScope)
						{
							onDo(item);
						}
					})
				.WithUndoAction(
					undoScope =>
					{
						// Undo visits items in the same order as do; for a list of a, b, c, onDo
						// runs on a, b, c and onUndo likewise on a, b, c.
						foreach (var item in undoScope)
						{
							onUndo(item);
						}
					});
		}

		public static UndoableActionBuilder<IImmutableList<T>> ProvideUndoableAddRange<T>(this OptimizedObservableCollection<T> collection, IImmutableList<T> itemsToAdd)
		{
			if (collection == null) throw new ArgumentNullException(nameof(collection));
			if (itemsToAdd == null) throw new ArgumentNullException(nameof(itemsToAdd));
			return UndoableActionBuilderFactory.CreateInUseAwareUndoableActionBuilder(
				itemsToAdd,
				collection.AddRange,
				collection.RemoveRange,
				finalizationItems => finalizationItems.FinalizeItems());
		}

		/// <summary>
		/// Same wiring as the IUniformedCollection overload, but it works on the observable
		/// collection directly and has no class constraint on T.
		/// </summary>
		public static UndoableActionBuilder<IImmutableList<T>> ProvideUndoableRemoveRange<T>(this OptimizedObservableCollection<T> collection, IImmutableList<T> itemsToRemove)
		{
			if (collection == null) throw new ArgumentNullException(nameof(collection));
			if (itemsToRemove == null) throw new ArgumentNullException(nameof(itemsToRemove));
			return UndoableActionBuilderFactory.CreateInUseAwareUndoableActionBuilder(
				itemsToRemove,
				collection.RemoveRange,
				collection.AddRange,
				finalizationItems => finalizationItems.FinalizeItems(),
				true);
		}

		/// <summary>
		/// Item1 holds the items to remove, Item2 the items to add; undo swaps the roles. The
		/// finalization disposes the removed items once the replace can no longer be undone.
		/// </summary>
		public static UndoableActionBuilder<Tuple<IImmutableList<T>, IImmutableList<T>>> ProvideUndoableReplace<T>
			(this OptimizedObservableCollection<T> collection, IImmutableList<T> itemsToRemove, IImmutableList<T> itemsToAdd)
		{
			if (collection == null) throw new ArgumentNullException(nameof(collection));
			if (itemsToRemove == null) throw new ArgumentNullException(nameof(itemsToRemove));
			if (itemsToAdd == null) throw new ArgumentNullException(nameof(itemsToAdd));
			return UndoableActionBuilderFactory.CreateInUseAwareUndoableActionBuilder(
				new Tuple<IImmutableList<T>, IImmutableList<T>>(itemsToRemove, itemsToAdd),
				t =>
				{
					collection.RemoveRange(t.Item1);
					collection.AddRange(t.Item2);
				},
				t =>
				{
					// Undo runs the inverse steps in the inverse order: it removes Item2 first and
					// then restores Item1.
					collection.RemoveRange(t.Item2);
					collection.AddRange(t.Item1);
				},
				t => t.Item1.FinalizeItems(),
				true);
		}

		/// <summary>
		/// Disposes each element through FinalizeItem, in enumeration order.
		/// </summary>
		private static void FinalizeItems<T>(this IEnumerable<T> items)
		{
			foreach (var item in items)
			{
				item.FinalizeItem();
			}
		}

		/// <summary>
		/// The as cast makes non-disposable items and null references no-ops, so lists may mix
		/// disposable and plain items.
		/// </summary>
		private static void FinalizeItem<T>(this T item)
		{
			(item as IDisposable)?.Dispose();
		}
	}
}
