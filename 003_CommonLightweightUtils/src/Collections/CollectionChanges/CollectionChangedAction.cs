/*
 * Routes one collection-change event to the callback that matches its action, unpacking the event
 * arguments into typed parameters for that callback. Add and Remove hand over every changed item
 * as a List<T>, Replace hands over the first old and new item with the old index, Move hands over
 * both indices, and Reset hands over only the collection. The callbacks are assigned through
 * public properties, as CollectionChangedActionBuilder does, and Execute can then be passed as a
 * CollectionChangedDelegate.
 */
using System;
using System.Collections.Specialized;
using System.Linq;

namespace CommonLightweightUtils.Collections.CollectionChanges
{
    public class CollectionChangedAction<T>
    {
        public CollectionAddDelegate<T> AddDelegate { get; set; }

        public CollectionRemoveDelegate<T> RemoveDelegate { get; set; }

        public CollectionReplaceDelegate<T> ReplaceDelegate { get; set; }

        public CollectionMoveDelegate<T> MoveDelegate { get; set; }

        public CollectionResetDelegate<T> ResetDelegate { get; set; }

        public void Execute(CollectionChangedInfo<T> collectionChangedInfo)
        {
            var action = collectionChangedInfo.CollectionChangedEventArgs.Action;
            var collection = collectionChangedInfo.OwnerCollection;
            var @event = collectionChangedInfo.CollectionChangedEventArgs;

            switch (action)
            {
                case NotifyCollectionChangedAction.Reset:
                    ResetDelegate?.Invoke(collection);
                    break;
                case NotifyCollectionChangedAction.Add:
                    // Cast<T> converts each changed item and throws InvalidCastException for any
                    // item that is not a T; ToList copies the items, so the callback gets a list
                    // it can keep.
                    var addedValues = @event.NewItems
                                         .Cast<T>()
                                         .ToList();
                    AddDelegate(collection, addedValues);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    var removedValues = @event.OldItems
                                            .Cast<T>()
                                            .ToList();
                    RemoveDelegate(collection, removedValues);
                    break;
                case NotifyCollectionChangedAction.Replace:
                    // Only the first replaced item is passed, with the item it replaced: the
                    // collection already holds the new one at OldStartingIndex.
                    ReplaceDelegate.Invoke(collection, @event.OldStartingIndex, (T) @event.OldItems[0], (T) @event.NewItems[0]);
                    break;
                case NotifyCollectionChangedAction.Move:
                    // Reset and Move are invoked only when a delegate is set; without one, the
                    // event passes with no effect.
                    MoveDelegate?.Invoke(collection, @event.OldStartingIndex, @event.NewStartingIndex);
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(action));
            }
        }
    }
}
