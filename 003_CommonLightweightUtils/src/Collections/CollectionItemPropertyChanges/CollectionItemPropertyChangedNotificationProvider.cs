/*
 * Relays the PropertyChanged events of the items in one ObservableCollection to registered
 * callbacks, each receiving the collection, the item that raised the event and its arguments. The
 * constructor attaches a CollectionChanged handler and hooks every current item that implements
 * INotifyPropertyChanged. From then on, Add, Remove, Replace and Reset hook or unhook items so the
 * hooked set follows the collection, while Move changes nothing. _propertyChangedSubscriptions
 * records which items carry the handler, so no item is hooked twice and only hooked items are
 * unhooked. Dispose clears the callbacks, detaches CollectionChanged and unhooks all items.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using CommonLightweightUtils.Dispose;

namespace CommonLightweightUtils.Collections.CollectionItemPropertyChanges
{
    public class CollectionItemPropertyChangedNotificationProvider<T> : IDisposable
    {
        private readonly IDisposable _subscriptions;
        /// <summary>
        /// Uses the items' own Equals and GetHashCode: if the collection holds one instance twice,
        /// it is hooked once, and removing either occurrence unhooks it.
        /// </summary>
        private readonly ISet<INotifyPropertyChanged> _propertyChangedSubscriptions = new HashSet<INotifyPropertyChanged>();
        /// <summary>
        /// Callbacks run in registration order; a delegate added twice runs twice per change.
        /// </summary>
        private readonly List<CollectionItemPropertyChangedDelegate<T>> _callbackCollectionItemChangedActions = new List<CollectionItemPropertyChangedDelegate<T>>();

        public CollectionItemPropertyChangedNotificationProvider(
            ObservableCollection<T> collectionToObserve)
        {
            UnderlyingCollection = collectionToObserve;
            _subscriptions = InitializeSubscriptions();
        }

        public void Dispose()
        {
            _subscriptions.Dispose();
        }

        public ObservableCollection<T> UnderlyingCollection { get; }

        /// <summary>
        /// Called once, from the constructor, before any callback can be registered.
        /// </summary>
        private DisposeHandle InitializeSubscriptions()
        {
            UnderlyingCollection.CollectionChanged += OnCollectionChanged;
            SubscribeToPropertyChanged(UnderlyingCollection);

            return new DisposeHandle(
                () =>
                {
                    _callbackCollectionItemChangedActions.Clear();
                    UnderlyingCollection.CollectionChanged -= OnCollectionChanged;
                    UnsubscribeAllItemSubscriptions();
                });
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                // ObservableCollection.Clear raises Reset without listing the old items, so every
                // hooked item is unhooked from the recorded set instead.
                case NotifyCollectionChangedAction.Reset:
                    UnsubscribeAllItemSubscriptions();
                    break;
                case NotifyCollectionChangedAction.Add:
                    SubscribeToPropertyChanged(e.NewItems);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    UnSubscribeFromPropertyChanged(e.OldItems);
                    break;
                case NotifyCollectionChangedAction.Replace:
                    UnSubscribeFromPropertyChanged(e.OldItems);
                    SubscribeToPropertyChanged(e.NewItems);
                    break;
                case NotifyCollectionChangedAction.Move:
                    // Move does not require any action since no new item got added or removed
                    break;
                default:
                    throw new ArgumentOutOfRangeException("action");
            }
        }

        /// <summary>
        /// The set is copied first because UnSubscribeFromPropertyChanged removes from it while the
        /// loop runs; enumerating the live set would throw InvalidOperationException.
        /// </summary>
        private void UnsubscribeAllItemSubscriptions()
        {
            UnSubscribeFromPropertyChanged(_propertyChangedSubscriptions.ToList());
            _propertyChangedSubscriptions.Clear();
        }

        /// <summary>
        /// OfType skips nulls and items that do not implement INotifyPropertyChanged, so such items
        /// are never reported.
        /// </summary>
        private void SubscribeToPropertyChanged(IEnumerable items)
        {
            foreach (var newItem in items.OfType<INotifyPropertyChanged>())
            {
                if (!_propertyChangedSubscriptions.Contains(newItem))
                {
                    newItem.PropertyChanged += OnCollectionItemPropertyChanged;
                    _propertyChangedSubscriptions.Add(newItem);
                }
            }
        }

        private void UnSubscribeFromPropertyChanged(IEnumerable items)
        {
            foreach (var oldItem in items.OfType<INotifyPropertyChanged>())
            {
                // Remove returns true only for a hooked item, so an item that was never hooked has
                // no handler removed.
                if (_propertyChangedSubscriptions.Remove(oldItem))
                {
                    oldItem.PropertyChanged -= OnCollectionItemPropertyChanged;
                }
            }
        }

        private void OnCollectionItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // sender is the item whose property changed; it is cast to T to fill
            // OwnerCollectionItem.
            NotifyCommonCollectionItemChangedSubscribers(new CollectionItemPropertyChangedInfo<T>(UnderlyingCollection, (T)sender, e));
        }

        private void NotifyCommonCollectionItemChangedSubscribers(CollectionItemPropertyChangedInfo<T> info)
        {
            // A copy is enumerated, so a callback may subscribe or dispose its own handle.
            foreach (var callbackDelegate in _callbackCollectionItemChangedActions.ToList())
            {
                callbackDelegate(info);
            }
        }

        public IDisposable SubscribeForCollectionItemChanges(
            CollectionItemPropertyChangedDelegate<T> collectionItemPropertyChangedDelegate)
        {
            _callbackCollectionItemChangedActions.Add(collectionItemPropertyChangedDelegate);

            return new DisposeHandle(
                () =>
                {
                    _callbackCollectionItemChangedActions.Remove(collectionItemPropertyChangedDelegate);
                });
        }
    }
}
