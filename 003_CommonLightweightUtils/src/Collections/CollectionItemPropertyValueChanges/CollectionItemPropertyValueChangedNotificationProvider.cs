/*
 * Relays property changes of the items in one ObservableCollection to registered callbacks, but
 * only those whose event arguments carry old and new values through
 * IPropertyValueChangedEventArgs. Each change arrives as a CollectionItemPropertyValueChangedInfo
 * holding the collection, the item and a PropertyValueChangedEventArgs<object>. The constructor
 * attaches CollectionChanged and hooks every current INotifyPropertyChanged item. After that, Add,
 * Remove, Replace and Reset hook and unhook items so the recorded set matches the collection; Move
 * needs nothing. Dispose clears the callbacks, detaches CollectionChanged and unhooks every
 * recorded item.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using CommonLightweightUtils.Dispose;
using CommonLightweightUtils.PropertyChanged;

namespace CommonLightweightUtils.Collections.CollectionItemPropertyValueChanges
{
    public class CollectionItemPropertyValueChangedNotificationProvider<T> : IDisposable
    {
        private readonly DisposeHandle _disposeAction;
        /// <summary>
        /// Items currently carrying the handler, compared with their own Equals and GetHashCode; a
        /// hooked item is never hooked again, so one change is reported once.
        /// </summary>
        private readonly ISet<INotifyPropertyChanged> _propertyChangedSubscriptions = new HashSet<INotifyPropertyChanged>();

        private readonly List<Action<CollectionItemPropertyValueChangedInfo<T>>>
            _callbackCollectionItemChangedActions =
                new List<Action<CollectionItemPropertyValueChangedInfo<T>>>();

        public CollectionItemPropertyValueChangedNotificationProvider(
            ObservableCollection<T> collectionToObserve)
        {
            UnderlyingCollection = collectionToObserve;
            _disposeAction = InitializeSubscriptions();
        }

        public void Dispose()
        {
            _disposeAction.Dispose();
        }

        public ObservableCollection<T> UnderlyingCollection { get; }

        /// <summary>
        /// The handler is attached before existing items are hooked; the returned handle reverses
        /// both steps and drops the callbacks.
        /// </summary>
        private DisposeHandle InitializeSubscriptions()
        {
            UnderlyingCollection.CollectionChanged += OnCollectionChanged;
            SubscribeToPropertyValueChanged(UnderlyingCollection);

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
                // Clear raises Reset with no old items, so the recorded set supplies the items to
                // unhook.
                case NotifyCollectionChangedAction.Reset:
                    UnsubscribeAllItemSubscriptions();
                    break;
                case NotifyCollectionChangedAction.Add:
                    SubscribeToPropertyValueChanged(e.NewItems);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    UnSubscribeFromPropertyChanged(e.OldItems);
                    break;
                case NotifyCollectionChangedAction.Replace:
                    UnSubscribeFromPropertyChanged(e.OldItems);
                    SubscribeToPropertyValueChanged(e.NewItems);
                    break;
                case NotifyCollectionChangedAction.Move:
                    // Move does not require any action since no new item got added or removed
                    break;
                default:
                    throw new ArgumentOutOfRangeException("action");
            }
        }

        /// <summary>
        /// Iterates a copy, since UnSubscribeFromPropertyChanged removes each item from the set it
        /// would otherwise be enumerating.
        /// </summary>
        private void UnsubscribeAllItemSubscriptions()
        {
            UnSubscribeFromPropertyChanged(_propertyChangedSubscriptions.ToList());
            _propertyChangedSubscriptions.Clear();
        }

        private void SubscribeToPropertyValueChanged(IEnumerable items)
        {
            // OfType skips nulls and items without INotifyPropertyChanged, so they are never
            // reported.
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
                // Only items that were hooked get their handler removed.
                if (_propertyChangedSubscriptions.Remove(oldItem))
                {
                    oldItem.PropertyChanged -= OnCollectionItemPropertyChanged;
                }
            }
        }

        private void OnCollectionItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // For example, plain PropertyChangedEventArgs("Count") gives null here and reaches no
            // callback, while arguments implementing the interface with OldValue 1 and NewValue 2
            // are passed on as PropertyValueChangedEventArgs<object>("Count", 1, 2).
            var propertyValueChangedArgs = e as IPropertyValueChangedEventArgs;
            if (propertyValueChangedArgs != null)
            {
                NotifyCommonCollectionItemChangedSubscribers(new CollectionItemPropertyValueChangedInfo<T>(
                    UnderlyingCollection,
                    (T)sender,
                    /*This causes boxing...*/
                    new PropertyValueChangedEventArgs<object>(e.PropertyName, propertyValueChangedArgs.OldValue, propertyValueChangedArgs.NewValue)));
            } // Else just ignore the action since it had not passed the core values.
        }

        private void NotifyCommonCollectionItemChangedSubscribers(CollectionItemPropertyValueChangedInfo<T> info)
        {
            // A copy is enumerated, so a callback may subscribe or dispose its own handle while
            // being notified.
            foreach (var action in _callbackCollectionItemChangedActions.ToList())
            {
                action(info);
            }
        }

        /// <summary>
        /// Returns a handle that removes this callback; an action added twice runs twice per
        /// change, and each handle removes one occurrence.
        /// </summary>
        public IDisposable SubscribeForCollectionItemValueChanges(
            Action<CollectionItemPropertyValueChangedInfo<T>> callbackAction)
        {
            _callbackCollectionItemChangedActions.Add(callbackAction);

            return new DisposeHandle(
                () =>
                {
                    _callbackCollectionItemChangedActions.Remove(callbackAction);
                });
        }
    }
}
