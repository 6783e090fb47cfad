using System;
using System.Collections.ObjectModel;
using System.Reactive.Disposables;
using CommonLightweightUtils.Collections.CollectionChanges;
using CommonLightweightUtils.Collections.CollectionItemPropertyChanges;
using CommonLightweightUtils.Collections.CollectionItemPropertyValueChanges;
using CommonLightweightUtils.Dispose;

namespace CommonLightweightUtils.Collections.CollectionModification
{
    /// <summary>
    /// One facade over the collection, item and item value change providers of a collection. Each
    /// provider is made on its first subscription; disposing this one ends them all.
    /// </summary>
    public class CollectionModificationNotificationProvider<T> : IDisposable
    {
        private readonly ReversedCompositeDisposable _providers = new ReversedCompositeDisposable();
        private CollectionChangedNotificationProvider<T> _collectionChangedProvider;
        private CollectionItemPropertyChangedNotificationProvider<T> _itemChangedProvider;
        private CollectionItemPropertyValueChangedNotificationProvider<T> _itemValueChangedProvider;

        public CollectionModificationNotificationProvider(ObservableCollection<T> underlyingCollection)
        {
            UnderlyingCollection = underlyingCollection;
        }

        public ObservableCollection<T> UnderlyingCollection { get; }

        public void Dispose()
        {
            _providers.Dispose();
        }

        /// <summary>
        /// Reports changes of the collection and, if asked, value changes of its items.
        /// </summary>
        public IDisposable SubscribeForAnyChanges(Action<CollectionModificationInfo<T>> callbackAction, bool subscribeToPropertyValueChanges)
        {
            var collectionSubscription = Provide(ref _collectionChangedProvider, () => new CollectionChangedNotificationProvider<T>(UnderlyingCollection))
                .SubscribeForCollectionChanges(info => callbackAction(new CollectionModificationInfo<T>(info)));
            if (!subscribeToPropertyValueChanges)
                return collectionSubscription;

            return new CompositeDisposable(
                collectionSubscription,
                SubscribeForCollectionItemValueChanges(info => callbackAction(new CollectionModificationInfo<T>(info))));
        }

        public IDisposable SubscribeForCollectionItemChanges(CollectionItemPropertyChangedDelegate<T> collectionItemPropertyChangedDelegate)
            => Provide(ref _itemChangedProvider, () => new CollectionItemPropertyChangedNotificationProvider<T>(UnderlyingCollection))
                .SubscribeForCollectionItemChanges(collectionItemPropertyChangedDelegate);

        public IDisposable SubscribeForCollectionItemValueChanges(Action<CollectionItemPropertyValueChangedInfo<T>> callbackAction)
            => Provide(ref _itemValueChangedProvider, () => new CollectionItemPropertyValueChangedNotificationProvider<T>(UnderlyingCollection))
                .SubscribeForCollectionItemValueChanges(callbackAction);

        private TProvider Provide<TProvider>(ref TProvider provider, Func<TProvider> createProvider)
            where TProvider : class, IDisposable
        {
            if (provider == null)
            {
                provider = createProvider();
                _providers.Add(provider);
            }

            return provider;
        }
    }
}
