/*
 * Relays the CollectionChanged events of one ObservableCollection to any number of registered
 * callbacks, each receiving the collection and the event arguments together in a
 * CollectionChangedInfo. The handler is attached in the constructor, callbacks run in registration
 * order, and each subscription returns a handle that removes its delegate. Disposing the provider
 * drops all callbacks and detaches the handler, so later changes reach nobody.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using CommonLightweightUtils.Dispose;

namespace CommonLightweightUtils.Collections.CollectionChanges
{
    public class CollectionChangedNotificationProvider<T> : IDisposable
    {
        private readonly DisposeHandle _disposeAction;
        /// <summary>
        /// A list, not a set: the same delegate subscribed twice is called twice per event, and
        /// each handle removes one occurrence.
        /// </summary>
        private readonly List<CollectionChangedDelegate<T>> _callbackCollectionChangedActions = new List<CollectionChangedDelegate<T>>();

        public CollectionChangedNotificationProvider(
                ObservableCollection<T> underlyingCollection)
        {
            UnderlyingCollection = underlyingCollection;
            _disposeAction = InitializeSubscriptions();
        }

        public void Dispose()
        {
            _disposeAction.Dispose();
        }

        public ObservableCollection<T> UnderlyingCollection { get; }

        private DisposeHandle InitializeSubscriptions()
        {
            UnderlyingCollection.CollectionChanged += OnCollectionChanged;

            return new DisposeHandle(
                    () =>
                    {
                        _callbackCollectionChangedActions.Clear();
                        UnderlyingCollection.CollectionChanged -= OnCollectionChanged;
                    });
        }

        private void OnCollectionChanged(
                object sender,
                NotifyCollectionChangedEventArgs e)
        {
            // One info object is built per event and shared by all callbacks.
            NotifyCollectionChangedSubscribers(
                    new CollectionChangedInfo<T>(UnderlyingCollection, e));
        }

        private void NotifyCollectionChangedSubscribers(
                CollectionChangedInfo<T> collectionChangedPayload)
        {
            // A copy is enumerated, so a callback may subscribe or dispose its own handle during
            // notification.
            foreach (var callbackDelegate in _callbackCollectionChangedActions.ToList())
            {
                callbackDelegate.Invoke(collectionChangedPayload);
            }
        }

        public IDisposable SubscribeForCollectionChanges(
                CollectionChangedDelegate<T> collectionChangedDelegate)
        {
            _callbackCollectionChangedActions.Add(collectionChangedDelegate);

            // After the provider's Dispose has cleared the list, disposing this handle finds
            // nothing to remove.
            return new DisposeHandle(
                    () =>
                    {
                        _callbackCollectionChangedActions.Remove(
                                collectionChangedDelegate);
                    });
        }
    }
}
