using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using CommonLightweightUtils.Collections.CollectionChanges;
using CommonLightweightUtils.Collections.CollectionItemPropertyValueChanges;
using Trackable.CollectionChangeTracker.Contracts;
using Trackable.ObjectChangeTracker.Common;

namespace Trackable.CollectionChangeTracker.EventBased
{
    /// <summary>
    /// Tracks an observable collection through its events: the items added and removed since the
    /// tracker was made, and the value changes of tracked properties of its items (only items that
    /// raise value-carrying notifications are seen). It subscribes to CollectionChanged in this
    /// constructor, so its handler runs before those of anything a derived class subscribes later.
    /// </summary>
    public class EventBasedObservableCollectionTracker<TElemType> : ICollectionChangeTracker<TElemType>, IChangeTrackableCollection<TElemType>, IDisposable
        where TElemType : class, INotifyPropertyChanged
    {
        private readonly ObservableCollection<TElemType> _collection;
        private readonly ImmutableHashSet<TElemType> _initialItems;
        private readonly PropertyChangeTrackerRepository _propertyChangeTrackerRepository;
        private readonly CollectionItemPropertyValueChangedNotificationProvider<TElemType> _itemValueChangedProvider;

        public EventBasedObservableCollectionTracker(ObservableCollection<TElemType> collection, IEnumerable<PropertyInfo> propertiesToTrack)
        {
            _collection = collection;
            _initialItems = collection.ToImmutableHashSet();
            _propertyChangeTrackerRepository = new PropertyChangeTrackerRepository(propertiesToTrack.Select(property => property.Name));
            _collection.CollectionChanged += OnCollectionChanged;
            _itemValueChangedProvider = new CollectionItemPropertyValueChangedNotificationProvider<TElemType>(collection);
            _itemValueChangedProvider.SubscribeForCollectionItemValueChanges(info => HandleCollectionItemPropertyValueChanged(info));
        }

        public virtual void Dispose()
        {
            _collection.CollectionChanged -= OnCollectionChanged;
            _itemValueChangedProvider.Dispose();
            _propertyChangeTrackerRepository.Dispose();
        }

        public ICollectionChangeTracker<TElemType> CollectionChangeTracker => this;

        public IImmutableSet<TElemType> AddedItems => _collection.Except(_initialItems).ToImmutableHashSet();

        public IImmutableSet<TElemType> RemovedItems => _initialItems.Except(_collection);

        public IImmutableSet<TElemType> CollectionChanges => AddedItems.Union(RemovedItems);

        public bool AnyCollectionChanges() => CollectionChanges.Count > 0;

        /// <summary>
        /// The items whose tracked properties differ from the values they had when first changed.
        /// </summary>
        public IImmutableList<ObjectPropertyChangeInfo> ProperyChanges => _propertyChangeTrackerRepository.Changes
            .Where(change => change.PropertyChangeInfos.Any())
            .ToImmutableList();

        public bool HasAnyChanges => AnyCollectionChanges() || ProperyChanges.Any();

        /// <summary>
        /// Called for each change of the collection itself, after it happened.
        /// </summary>
        protected virtual void HandleCollectionChanged(CollectionChangedInfo<TElemType> collectionChangedInfo)
        {
        }

        /// <summary>
        /// Records the change when the property is tracked; returns whether it was.
        /// </summary>
        protected virtual bool HandleCollectionItemPropertyValueChanged(CollectionItemPropertyValueChangedInfo<TElemType> valueChangedInfo)
        {
            var args = valueChangedInfo.PropertyValueChangedEventArgs;
            if (!_propertyChangeTrackerRepository.IsPropertyTrackable(args.PropertyName))
                return false;

            _propertyChangeTrackerRepository.TrackPropertyValueChange(valueChangedInfo.OwnerCollectionItem, args.PropertyName, args.OldValue, args.NewValue);
            return true;
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            HandleCollectionChanged(new CollectionChangedInfo<TElemType>(_collection, e));
        }
    }
}
