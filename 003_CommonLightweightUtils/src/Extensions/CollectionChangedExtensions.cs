/*
 * Attaches a typed callback to a collection's CollectionChanged event and returns a DisposeHandle
 * whose disposal detaches it again. The same local Handler is added and removed, so removal
 * matches the exact delegate that was attached. Each event is wrapped in a
 * CollectionChangedInfo<T> before the callback runs.
 */
using System;
using System.Collections.Specialized;
using CommonLightweightUtils.Collections.CollectionChanges;
using CommonLightweightUtils.Dispose;

namespace CommonLightweightUtils.Extensions
{
    public static class CollectionChangedExtensions
    {
        public static DisposeHandle SubscribeForCollectionChanges<T>(
            this INotifyCollectionChanged collectionChangedContext,
            Action<CollectionChangedInfo<T>> onCollectionChanged, params string[] propertyNames)
        {
            if (collectionChangedContext == null)
            {
                throw new ArgumentNullException(nameof(collectionChangedContext));
            }

            if (onCollectionChanged == null)
            {
                throw new ArgumentNullException(nameof(onCollectionChanged));
            }

            return ActionExtensions.ExecuteWithDisposeAction(() =>
            {
                collectionChangedContext.CollectionChanged += Handler;
            }, () =>
            {
                collectionChangedContext.CollectionChanged -= Handler;
            });

            void Handler(object sender, NotifyCollectionChangedEventArgs args)
            {
                // The sender is cast with 'as', so it arrives as null when the raising object is
                // not an IList<T>.
                var collectionChangedInfo = new CollectionChangedInfo<T>(sender as System.Collections.Generic.IList<T>, args);
                onCollectionChanged(collectionChangedInfo);
            }
        }
    }
}
