/*
 * Replays collection-change notifications onto a target held in reverse order of its source, so
 * source index i matches target index Count - 1 - i. SynchronizeReversedTo maps each change kind
 * onto the target. PrepareInnerSubscriptionsForReversedSynchronization keeps a dictionary of
 * ref-counted subscriptions to the inner collections of an outer collection's items, and registers
 * SynchronizeReversed as their handler. Move leaves the subscriptions unchanged, and Reset
 * disposes all of them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Linq.Expressions;
using CommonLightweightUtils.Collections;
using CommonLightweightUtils.Collections.OptimizedObservableCollection;
using CommonLightweightUtils.Dispose;
using CommonLightweightUtils.PropertyAccessor;

namespace CommonLightweightUtils.Extensions.Synchronization
{
    public static class NotifyCollectionChangedEventArgsExtensions
    {
        /// <summary>
        /// Indices are mirrored against the target's current Count, so the target must still be the
        /// reversed image of the source as it stood before this change; any other edit to the
        /// target between changes puts later indices off.
        /// </summary>
        public static void SynchronizeReversedTo<T>(this NotifyCollectionChangedEventArgs args, IOptimizedCollection<T> targetCollection)
        {
            if (targetCollection == null)
                throw new ArgumentNullException(nameof(targetCollection));
            if (args == null)
                throw new ArgumentNullException(nameof(args));

            var action = args.Action;

            switch (action)
            {
                case NotifyCollectionChangedAction.Reset:
                {
                    targetCollection.Clear();
                    break;
                }
                case NotifyCollectionChangedAction.Add:
                {
                    var newItems = args.NewItems.Cast<T>().ToList();
                    // A NewStartingIndex of -1 gives no position, so each item goes to the front;
                    // for new items [x, y] the target starts with y, x.
                    if (args.NewStartingIndex == -1)
                    {
                        foreach (var item in newItems)
                        {
                            targetCollection.Insert(0, item);
                        }
                    }
                    else
                    {
                        // Every item goes to the slot mirrored before the insert, so each pushes
                        // the previous one behind it and the batch lands reversed.
                        var mirroredIndex = targetCollection.Count - args.NewStartingIndex;
                        foreach (var item in newItems)
                        {
                            targetCollection.Insert(mirroredIndex, item);
                        }
                    }
                    break;
                }
                case NotifyCollectionChangedAction.Remove:
                {
                    // Removal goes by item rather than by mirrored index, so OldStartingIndex is
                    // not read here.
                    var items = args.OldItems.Cast<T>().ToList();
                    targetCollection.RemoveRange(items);
                    break;
                }
                case NotifyCollectionChangedAction.Replace:
                {
                    // Only the first new item is written, so a replace carrying several items
                    // updates one slot.
                    var newItem = (T)args.NewItems[0];
                    var index = targetCollection.Count - 1 - args.OldStartingIndex;
                    targetCollection[index] = newItem;
                    break;
                }
                case NotifyCollectionChangedAction.Move:
                {
                    // A move does not change Count, so both indices mirror directly; with Count 5,
                    // a source move from 0 to 3 becomes a target move from 4 to 1.
                    var oldIndex = targetCollection.Count - 1 - args.OldStartingIndex;
                    var newIndex = targetCollection.Count - 1 - args.NewStartingIndex;
                    targetCollection.Move(oldIndex, newIndex);
                    break;
                }
                // Any other action value throws, so the target is left untouched.
                default:
                    throw new ArgumentOutOfRangeException(nameof(action));
            }
        }

        /// <summary>
        /// For Replace, the old item is read from outerCollection at the mirrored index; that is
        /// the replaced item only while outerCollection still holds the reversed contents from
        /// before the replace.
        /// </summary>
        internal static void PrepareInnerSubscriptionsForReversedSynchronization<TOuter, TInner>(this NotifyCollectionChangedEventArgs args, OptimizedObservableCollection<TOuter> outerCollection, Dictionary<object, IDisposable> subscriptions, Expression<Func<TOuter, OptimizedObservableCollection<TInner>>> innerPropertySelector)
        {
            var action = args.Action;
            switch (action)
            {
                case NotifyCollectionChangedAction.Reset:
                {
                    // The values are copied out before Clear, because Clear would otherwise leave
                    // nothing to dispose.
                    var subscriptionsValues = subscriptions.Values.ToList();
                    subscriptions.Clear();
                    subscriptionsValues.Dispose();
                    break;
                }
                case NotifyCollectionChangedAction.Add:
                {
                    var newItems = args.NewItems.Cast<TOuter>();
                    // The getter is looked up from the selector expression on each change, and its
                    // out value is ignored.
                    var innerPropertyGetter = PropertyAccessorCache<TOuter>.LookupPropertyGetters(innerPropertySelector, out _);
                    foreach (var newItem in newItems)
                    {
                        var innerCollection = innerPropertyGetter.Invoke(newItem);
                        // An inner collection that several outer items share gets one handler and
                        // a higher reference count, not a second handler.
                        subscriptions.SubscribeWithRefCount(innerCollection, SynchronizeReversed);
                    }
                    break;
                }
                case NotifyCollectionChangedAction.Remove:
                {
                    var oldItems = args.OldItems.Cast<TOuter>();
                    var innerPropertyGetter = PropertyAccessorCache<TOuter>.LookupPropertyGetters(innerPropertySelector, out _);
                    foreach (var oldItem in oldItems)
                    {
                        var innerCollection = innerPropertyGetter.Invoke(oldItem);
                        // Each removed outer item drops one reference, so a shared inner
                        // collection stays subscribed while another item still uses it.
                        subscriptions.UnsubscribeWithRefCount(innerCollection);
                    }
                    break;
                }
                case NotifyCollectionChangedAction.Replace:
                {
                    var oldStartingIndex = outerCollection.Count - 1 - args.OldStartingIndex;
                    var oldItem = outerCollection[oldStartingIndex];
                    var innerPropertyGetter = PropertyAccessorCache<TOuter>.LookupPropertyGetters(innerPropertySelector, out _);
                    var oldInnerCollection = innerPropertyGetter.Invoke(oldItem);
                    subscriptions.UnsubscribeWithRefCount(oldInnerCollection);

                    var newItem = (TOuter)args.NewItems[0];
                    var newInnerCollection = innerPropertyGetter.Invoke(newItem);
                    subscriptions.SubscribeWithRefCount(newInnerCollection, SynchronizeReversed);
                    break;
                }
                // A move keeps the same items in the collection, so no subscription changes.
                case NotifyCollectionChangedAction.Move:
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(action));
            }
        }

        /// <summary>
        /// Matches the delegate shape that SubscribeWithRefCount expects; the collection passed in
        /// is the subscribed inner collection itself.
        /// </summary>
        private static void SynchronizeReversed<TInner>(NotifyCollectionChangedEventArgs eventArgs, OptimizedObservableCollection<TInner> newItem)
        {
            eventArgs.SynchronizeReversedTo(newItem);
        }
    }
}
