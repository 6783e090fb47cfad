using System;
using System.Reactive.Disposables;
using CommonLightweightUtils.Collections.CollectionItemPropertyChanges;
using CommonLightweightUtils.Collections.CollectionItemPropertyValueChanges;

namespace CommonLightweightUtils.Collections.CollectionModification
{
    /// <summary>
    /// Chains subscriptions on a provider; disposing it ends the subscriptions made through it.
    /// </summary>
    public class FluentCollectionModificationNotificationProvider<T> : IDisposable
    {
        private readonly CollectionModificationNotificationProvider<T> _provider;
        private readonly CompositeDisposable _subscriptions = new CompositeDisposable();

        public FluentCollectionModificationNotificationProvider(CollectionModificationNotificationProvider<T> provider)
        {
            _provider = provider;
        }

        public FluentCollectionModificationNotificationProvider<T> OnAnyChange(Action<CollectionModificationInfo<T>> callbackAction, bool subscribeToPropertyValueChanges = false)
            => With(_provider.SubscribeForAnyChanges(callbackAction, subscribeToPropertyValueChanges));

        public FluentCollectionModificationNotificationProvider<T> OnItemChange(CollectionItemPropertyChangedDelegate<T> collectionItemPropertyChangedDelegate)
            => With(_provider.SubscribeForCollectionItemChanges(collectionItemPropertyChangedDelegate));

        public FluentCollectionModificationNotificationProvider<T> OnItemValueChange(Action<CollectionItemPropertyValueChangedInfo<T>> callbackAction)
            => With(_provider.SubscribeForCollectionItemValueChanges(callbackAction));

        public void Dispose()
        {
            _subscriptions.Dispose();
        }

        private FluentCollectionModificationNotificationProvider<T> With(IDisposable subscription)
        {
            _subscriptions.Add(subscription);
            return this;
        }
    }
}
