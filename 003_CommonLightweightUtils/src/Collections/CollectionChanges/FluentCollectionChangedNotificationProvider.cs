using System;
using System.Collections.ObjectModel;
using System.Reactive.Disposables;

namespace CommonLightweightUtils.Collections.CollectionChanges
{
    /// <summary>
    /// Chains change callbacks on a provider; disposing it ends them, and ends the provider too
    /// when this one made it.
    /// </summary>
    public class FluentCollectionChangedNotificationProvider<T> : IDisposable
    {
        private readonly CollectionChangedNotificationProvider<T> _provider;
        private readonly CompositeDisposable _subscriptions = new CompositeDisposable();

        public FluentCollectionChangedNotificationProvider(ObservableCollection<T> collection)
            : this(new CollectionChangedNotificationProvider<T>(collection))
        {
            _subscriptions.Add(_provider);
        }

        public FluentCollectionChangedNotificationProvider(CollectionChangedNotificationProvider<T> provider)
        {
            _provider = provider;
        }

        public FluentCollectionChangedNotificationProvider<T> OnChange(CollectionChangedDelegate<T> collectionChangedDelegate)
        {
            _subscriptions.Add(_provider.SubscribeForCollectionChanges(collectionChangedDelegate));
            return this;
        }

        /// <summary>
        /// Starts per-action callbacks on the same provider.
        /// </summary>
        public FluentCollectionChangedNotificationBuilder<T> Actions() => new FluentCollectionChangedNotificationBuilder<T>(_provider);

        public void Dispose()
        {
            _subscriptions.Dispose();
        }
    }
}
