using System;

namespace CommonLightweightUtils.Collections.CollectionChanges
{
    /// <summary>
    /// Collects one callback per change kind and subscribes them as one action; kinds left out
    /// are ignored.
    /// </summary>
    public class FluentCollectionChangedNotificationBuilder<T>
    {
        private readonly CollectionChangedNotificationProvider<T> _provider;
        private readonly CollectionChangedActionBuilder<T> _actionBuilder = new CollectionChangedActionBuilder<T>();
        private CollectionAddDelegate<T> _addDelegate = (collection, addedItems) => { };
        private CollectionRemoveDelegate<T> _removeDelegate = (collection, removedItems) => { };
        private CollectionReplaceDelegate<T> _replaceDelegate = (collection, index, oldItem, newItem) => { };

        public FluentCollectionChangedNotificationBuilder(CollectionChangedNotificationProvider<T> provider)
        {
            _provider = provider;
        }

        public FluentCollectionChangedNotificationBuilder<T> OnAdd(CollectionAddDelegate<T> addDelegate)
        {
            _addDelegate = addDelegate;
            return this;
        }

        public FluentCollectionChangedNotificationBuilder<T> OnRemove(CollectionRemoveDelegate<T> removeDelegate)
        {
            _removeDelegate = removeDelegate;
            return this;
        }

        public FluentCollectionChangedNotificationBuilder<T> OnReplace(CollectionReplaceDelegate<T> replaceDelegate)
        {
            _replaceDelegate = replaceDelegate;
            return this;
        }

        public FluentCollectionChangedNotificationBuilder<T> OnMove(CollectionMoveDelegate<T> moveDelegate)
        {
            _actionBuilder.WithMoveAction(moveDelegate);
            return this;
        }

        public FluentCollectionChangedNotificationBuilder<T> OnReset(CollectionResetDelegate<T> resetDelegate)
        {
            _actionBuilder.WithResetAction(resetDelegate);
            return this;
        }

        public IDisposable Subscribe()
        {
            var action = _actionBuilder
                .WithAddAction(_addDelegate)
                .WithRemoveAction(_removeDelegate)
                .WithReplaceAction(_replaceDelegate)
                .Build();
            return _provider.SubscribeForCollectionChanges(action.Execute);
        }
    }
}
