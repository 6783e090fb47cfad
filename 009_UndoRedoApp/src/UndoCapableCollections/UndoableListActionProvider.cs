/*
 * Translates each NotifyCollectionChangedEventArgs raised by an ObservableCollection into an
 * undoable action whose redo and undo reapply or reverse that change on the collection. Every
 * action works on one shared decorator over a uniformed view of the collection, so the undo
 * service sees the same affected element for every list change. A private list is kept in step
 * with the collection by a one-way synchronizer, so earlier contents can be read when an action is
 * built, which Reset arguments do not carry.
 */
namespace UndoRedo.App.UndoCapableCollections
{
  #region Usings

  using System;
  using System.Collections.Generic;
  using System.Collections.Immutable;
  using System.Collections.ObjectModel;
  using System.Collections.Specialized;
  using System.ComponentModel;
  using System.Linq;
  using CommonLightweightUtils.Collections;
  using CommonLightweightUtils.Collections.Synchronization;
  using Contracts;
  using Core.Actions;
  using Core.Additional;

  #endregion

  /// <summary>
  ///   Provides <see cref="IUndoableAction" /> according to
  ///   observable collection changes.
  ///   Always call Dispose after usage!
  /// </summary>
  public class UndoableListActionProvider<TElemType> : IDisposable 
    where TElemType: class, IUndoAffectedElement, INotifyPropertyChanged
  {
    /// <summary>
    /// Mirror of the collection's items, read when building Replace and Reset actions and emptied
    /// on Dispose.
    /// </summary>
    private readonly List<TElemType> _targetCollectionCopy;
    private readonly OneWayCollectionSynchronizer<TElemType, TElemType> _collectionSynchronizer;
    private readonly UndoAffectedElementDecorator<IUniformedCollection<TElemType>> _uniformUndoAffectedTargetCollection;

    public UndoableListActionProvider(ObservableCollection<TElemType> targetObservableCollection)
    {
      _collectionSynchronizer = new OneWayCollectionSynchronizer<TElemType, TElemType>(
        targetObservableCollection, source => source);

      IUniformedCollection<TElemType> targetUniformedCollection = 
        UniformedCollectionFactory.CreateFor(targetObservableCollection);

      _uniformUndoAffectedTargetCollection =
        new UndoAffectedElementDecorator<IUniformedCollection<TElemType>>(targetUniformedCollection);

      // The copy starts with the current items and is then registered with the synchronizer, which
      // keeps updating it from the collection.
      _targetCollectionCopy = new List<TElemType>(targetUniformedCollection);
      _collectionSynchronizer.AddTargetCollection(_targetCollectionCopy);
    }

    public void Dispose()
    {
      _collectionSynchronizer.Dispose();
      _targetCollectionCopy.Clear();
    }

    public UndoableUnitAction<UndoAffectedElementDecorator<IUniformedCollection<TElemType>>> ProvideAccordingAction(
      NotifyCollectionChangedEventArgs args)
    {
      switch (args.Action)
      {
        case NotifyCollectionChangedAction.Add:
          // Redo inserts the added items back at NewStartingIndex; undo removes those same item
          // instances. Example: adding x at index 2 of [a, b] gives redo Insert(2, x) and an undo
          // that removes x.
          return new UndoableUnitAction<UndoAffectedElementDecorator<IUniformedCollection<TElemType>>>(
            "Add",
            _uniformUndoAffectedTargetCollection,
            do_ => InsertAt(do_.Payload, args.NewStartingIndex, args.NewItems),
            undo => undo.Payload.RemoveRange(args.NewItems.Cast<TElemType>()),
            null);

        case NotifyCollectionChangedAction.Remove:
          // Undo puts the removed items back at OldStartingIndex, so removing b from [a, b, c] is
          // undone by inserting b at index 1.
          return new UndoableUnitAction<UndoAffectedElementDecorator<IUniformedCollection<TElemType>>>(
            "Remove",
            _uniformUndoAffectedTargetCollection,
           do_ => do_.Payload.RemoveRange(args.OldItems.Cast<TElemType>()),
           undo => InsertAt(undo.Payload, args.OldStartingIndex, args.OldItems),
           null);

        case NotifyCollectionChangedAction.Replace:
          {
            // The item at the change index is read from the copy when the action is built and
            // captured for undo; redo writes only the first of the new items.
            TElemType oldItem = _targetCollectionCopy[args.NewStartingIndex];
            return new UndoableUnitAction<UndoAffectedElementDecorator<IUniformedCollection<TElemType>>>(
              "Remove",
              _uniformUndoAffectedTargetCollection,
              do_ => do_.Payload[args.NewStartingIndex] = args.NewItems[0] as TElemType,
              undo => undo.Payload[args.NewStartingIndex] = oldItem,
              null);
          }

        case NotifyCollectionChangedAction.Move:
          // Undo swaps the two indexes: Move(1, 3) is undone by Move(3, 1).
          return new UndoableUnitAction<UndoAffectedElementDecorator<IUniformedCollection<TElemType>>>(
            "Move",
            _uniformUndoAffectedTargetCollection,
            do_ => do_.Payload.Move(args.OldStartingIndex, args.NewStartingIndex),
            undo => undo.Payload.Move(args.NewStartingIndex, args.OldStartingIndex),
            null);

        case NotifyCollectionChangedAction.Reset:
          {
            // Reset arguments carry no old items, so the copy is snapshotted into an immutable
            // list here; later updates to the copy cannot change what undo adds back.
            ImmutableList<TElemType> oldItems = _targetCollectionCopy.ToImmutableList();

            return new UndoableUnitAction<UndoAffectedElementDecorator<IUniformedCollection<TElemType>>>(
              "Reset",
              _uniformUndoAffectedTargetCollection,
              do_ => do_.Payload.Clear(),
              undo => undo.Payload.AddRange(oldItems),
              null);
          }
        default:
          {
            // Reached only for an action value outside the five handled kinds.
            throw new ArgumentOutOfRangeException();
          }
      }
    }

    /// <summary>
    /// Puts the items back where the change had them; a change that gave no index appends them.
    /// </summary>
    private static void InsertAt(IUniformedCollection<TElemType> collection, int index, System.Collections.IList items)
    {
      if (index < 0)
      {
        collection.AddRange(items.Cast<TElemType>());
        return;
      }

      foreach (TElemType item in items)
      {
        // The index advances once per item to keep their order: inserting [x, y] at 2 puts x at 2
        // and y at 3.
        collection.Insert(index++, item);
      }
    }
  }
}
