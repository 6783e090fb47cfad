/*
 * Reports property changes of items held in inner collections, where each item of an outer
 * ObservableCollection maps, through the supplied delegate, to one inner ObservableCollection or
 * to null for none. One CollectionItemPropertyChangedNotificationProvider is kept per inner
 * collection. A CollectionChangedNotificationProvider feeding a built CollectionChangedAction
 * keeps that set in step with the outer collection: it creates providers for added items, disposes
 * those of removed items, does both on replace and disposes all of them on reset. Registered
 * callbacks are stored, subscribed on the providers that already exist, and later added to every
 * provider created for newly added outer items.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Disposables;
using CommonLightweightUtils.Collections.CollectionChanges;
using CommonLightweightUtils.Dispose;
using CommonLightweightUtils.Extensions;

namespace CommonLightweightUtils.Collections.CollectionItemPropertyChanges
{
    public class
        BoxedCollectionItemPropertyChangedNotificationProvider<TOuter, TInner> : IDisposable
    {
        /// <summary>
        /// Must return the same inner collection instance for an outer item each time, because
        /// removal calls it again and finds the provider by reference comparison with that result.
        /// </summary>
        private readonly InnerCollectionDelegate<TInner, TOuter> _innerCollectionDelegate;
        private readonly IDisposable _outerCollectionSubscriptions;

        /// <summary>
        /// Providers are compared by reference, so a callback hears a change in a shared inner
        /// collection once per provider.
        /// </summary>
        private readonly ISet<CollectionItemPropertyChangedNotificationProvider<TInner>>
            _innerCollectionItemChangedNotificationProviders;

        /// <summary>
        /// Callbacks are kept so that providers created later for added outer items can be
        /// subscribed to them too.
        /// </summary>
        private readonly
            List<CollectionItemPropertyChangedDelegate<TInner>>
            _callbackCollectionItemChangedActions =
                new List<CollectionItemPropertyChangedDelegate<TInner>>();

        public BoxedCollectionItemPropertyChangedNotificationProvider(
                ObservableCollection<TOuter> outerCollectionToObserve, InnerCollectionDelegate<TInner, TOuter> innerCollectionDelegate)
        {
            OuterCollection = outerCollectionToObserve;
            _innerCollectionDelegate = innerCollectionDelegate;
            // The delegate runs once per outer item and null results are dropped; the HashSet
            // constructor enumerates the final Select, creating each provider once.
            var innerCollectionItemChangedNotificationProviders =
                OuterCollection.Select((item) => _innerCollectionDelegate(item))
                               .Where((item) => item != null)
                               .ToList()
                               .Select((innerCollection) => new CollectionItemPropertyChangedNotificationProvider<TInner>(
                                           innerCollection));
            _innerCollectionItemChangedNotificationProviders =
                    new HashSet<
                            CollectionItemPropertyChangedNotificationProvider<TInner>>(
                            innerCollectionItemChangedNotificationProviders);

            var collectionChangedNotificationProvider =
                    new CollectionChangedNotificationProvider<TOuter>(
                    outerCollectionToObserve);

            // Move is left unset, so reordering the outer collection keeps every provider. Each
            // lambda ignores the collection argument and works only from the items.
            var collectionChangedAction =
                    new CollectionChangedActionBuilder<TOuter>()
                            .WithResetAction((collection) =>
                            {
                                UnsubscribeAllInnerItemSubscriptions();
                            })
                            .WithAddAction((collection, addedItems) =>
                            {
                                SubscribeToInnerCollectionItemsPropertyChanged(
                                        addedItems);
                            })
                            .WithRemoveAction((collection, removedItems) =>
                            {
                                UnSubscribeFromInnerCollectionItemsPropertyChanged(
                                        removedItems);
                            })
                            .WithReplaceAction(
                                    (collection, replacedItemIndex, oldItem, newItem) =>
                                    {
                                        // Runs as the outer collection's CollectionChanged is
                                        // raised, when the new item already sits at the index, so
                                        // the inner provider of the old item is looked up by its
                                        // collection and disposed.
                                        UnSubscribeFromInnerCollectionItemsPropertyChanged
                                        (oldItem
                                                .ToEnumerable());
                                        SubscribeToInnerCollectionItemsPropertyChanged(newItem
                                                .ToEnumerable());
                                    })
                            .Build();

            // The provider itself is disposed too, which detaches its CollectionChanged handler.
            _outerCollectionSubscriptions = new CompositeDisposable(
                    collectionChangedNotificationProvider
                            .SubscribeForCollectionChanges(
                                    collectionChangedAction.Execute),
                    collectionChangedNotificationProvider);
        }

        public void Dispose()
        {
            // Clears stored callbacks, detaches from the outer collection and disposes every inner
            // provider with its collection and item handlers.
            _callbackCollectionItemChangedActions.Clear();
            _outerCollectionSubscriptions.Dispose();
            UnsubscribeAllInnerItemSubscriptions();
        }

        public ObservableCollection<TOuter> OuterCollection { get; }

        /// <summary>
        /// A snapshot built on each read; its order follows the set, not the outer collection, and
        /// a shared inner collection appears once per provider.
        /// </summary>
        public IImmutableList<ObservableCollection<TInner>> InnerCollections =>
            _innerCollectionItemChangedNotificationProviders
                    .Select((provider) => provider.UnderlyingCollection)
                    .ToImmutableList();

        /// <summary>
        /// CompositeDisposable copies the providers when it is constructed, so the set can be
        /// cleared first and the copies are still disposed when the using block ends.
        /// </summary>
        private void UnsubscribeAllInnerItemSubscriptions()
        {
            using (new CompositeDisposable(_innerCollectionItemChangedNotificationProviders))
            {
                _innerCollectionItemChangedNotificationProviders.Clear();
            }
        }

        /// <summary>
        /// For example, with two stored callbacks, adding an outer item whose inner collection is
        /// non-null creates one provider subscribed to both callbacks; an item that maps to null
        /// adds nothing.
        /// </summary>
        private void SubscribeToInnerCollectionItemsPropertyChanged(
                IEnumerable<TOuter> outerItemsToSubscribe)
        {
            foreach (var innerCollection in GetInitializedInnerObservableCollections(
                    outerItemsToSubscribe))
            {
                var innerCollectionItemPropertyChangedNotificationProvider =
                        new CollectionItemPropertyChangedNotificationProvider<TInner>(
                                innerCollection);

                _callbackCollectionItemChangedActions.ForEach(
                        (callbackDelegate) =>
                        {
                            innerCollectionItemPropertyChangedNotificationProvider
                                    .SubscribeForCollectionItemChanges(
                                            callbackDelegate);
                        });

                _innerCollectionItemChangedNotificationProviders.Add(
                        innerCollectionItemPropertyChangedNotificationProvider);
            }
        }

        private void UnSubscribeFromInnerCollectionItemsPropertyChanged(
                IEnumerable<TOuter> outerItemsToUnsubscribe)
        {
            foreach (var innerObservableCollection in
                    GetInitializedInnerObservableCollections(
                            outerItemsToUnsubscribe))
            {
                // Outer items sharing one inner collection have one provider each, so one of them
                // goes with each removed item; a collection that has none is skipped.
                var provider = _innerCollectionItemChangedNotificationProviders
                                       .FirstOrDefault((innerItem) => innerItem.UnderlyingCollection == innerObservableCollection);
                // If no provider matched, provider is null: using skips disposing it and Remove
                // finds nothing.
                using (provider)
                {
                    _innerCollectionItemChangedNotificationProviders.Remove(provider);
                }
            }
        }

        /// <summary>
        /// Lazy: the delegate runs when the caller enumerates, once per outer item per enumeration,
        /// and null inner collections are left out.
        /// </summary>
        private IEnumerable<ObservableCollection<TInner>>
            GetInitializedInnerObservableCollections(
                    IEnumerable<TOuter> outerItems)
            => outerItems
               .Select((outerItem) => _innerCollectionDelegate(outerItem))
               .Where((sequence) => sequence != null);

        /// <summary>
        /// The Select is lazy, so the subscriptions on existing providers are made when
        /// CompositeDisposable enumerates it in its constructor on the return line. Disposing the
        /// result removes the stored callback and its subscriptions on the providers present when
        /// it was made.
        /// </summary>
        public IDisposable SubscribeForInnerCollectionItemPropertyChanges(
                CollectionItemPropertyChangedDelegate<TInner>
                        collectionItemPropertyChangedDelegate)
        {
            _callbackCollectionItemChangedActions.Add(
                    collectionItemPropertyChangedDelegate);

            var innerSubscriptions = _innerCollectionItemChangedNotificationProviders
                    .Select((provider) =>
                    {
                        return provider.SubscribeForCollectionItemChanges(
                                collectionItemPropertyChangedDelegate);
                    });

            var disposeHandle = new DisposeHandle(
                    () =>
                    {
                        _callbackCollectionItemChangedActions.Remove(
                                collectionItemPropertyChangedDelegate);
                    });

            return new CompositeDisposable(innerSubscriptions.Union(disposeHandle.ToEnumerable()));
        }
    }
}
