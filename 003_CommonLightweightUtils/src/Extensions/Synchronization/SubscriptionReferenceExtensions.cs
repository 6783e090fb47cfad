/*
 * Keeps subscriptions to collections in a dictionary keyed by the collection, so a collection
 * added several times has one handler and is released only when its last reference goes. The first
 * subscribe stores a plain disposable. Later subscribes wrap it in a RefCountDisposable and count
 * up, and an unsubscribe drops one reference.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using CommonLightweightUtils.Collections.OptimizedObservableCollection;
using CommonLightweightUtils.Dispose;

namespace CommonLightweightUtils.Extensions.Synchronization
{
    public static class SubscriptionReferenceExtensions
    {
        public static void SubscribeWithRefCount<T>(this Dictionary<object, IDisposable> subscriptions, OptimizedObservableCollection<T> newItem, Action<NotifyCollectionChangedEventArgs, OptimizedObservableCollection<T>> onCollectionChangedDelegate)
        {
            // For a new key, the factory attaches the handler; for an existing key, no handler is
            // attached and UpdateDisposableIfForNonUniqueItems raises the count instead, so
            // subscribing the same collection twice leaves one handler with two references.
            subscriptions.AddOrUpdate(
                newItem,
                innerCollection =>
                    new Action(() => newItem.CollectionChanged += OnCollectionChanged).ExecuteWithDisposeAction(() =>
                        newItem.CollectionChanged -= OnCollectionChanged),
                UpdateDisposableIfForNonUniqueItems);

            void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs eventArgs)
            {
                onCollectionChangedDelegate(eventArgs, newItem);
            }
        }

        public static void UnsubscribeWithRefCount<T>(this Dictionary<T, IDisposable> subscriptions, T itemToUnsubscribe)
        {
            // A plain entry is one reference: it is disposed and removed. A ref-counted entry drops
            // one reference and is removed once TryRefDispose has disposed its last one.
            subscriptions.TryRemoveConditionally(itemToUnsubscribe, (key, val) =>
            {
                var refCount = val as RefCountDisposable ?? new RefCountDisposable(val);
                return refCount.TryRefDispose();
            });
        }

        private static IDisposable UpdateDisposableIfForNonUniqueItems(object key, IDisposable disposable)
        {
            // A plain disposable is wrapped on the first duplicate, so counting starts only when a
            // key is subscribed a second time.
            var refCounter = disposable as RefCountDisposable;
            if (refCounter == null)
                refCounter = new RefCountDisposable(disposable);
            refCounter.CountUpRefCount();
            return refCounter;
        }
    }
}
