/*
 * Keeps a reversed copy of an OptimizedObservableCollection in step with its source. The strong
 * path adds a CollectionChanged handler and returns a disposable that removes it. The weak path
 * registers through WeakEventManager, so the source's event does not hold the copy directly. Both
 * paths forward every change to NotifyCollectionChangedEventArgsExtensions.SynchronizeReversedTo.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Runtime.CompilerServices;
using System.Windows;
using CommonLightweightUtils.Collections.OptimizedObservableCollection;
using CommonLightweightUtils.Dispose;

namespace CommonLightweightUtils.Extensions.Synchronization
{
    public static class OptimizedObservableCollectionExtensions
    {
        /// <summary>
        /// WeakEventManager holds a handler's target weakly, and nothing else refers to the weak
        /// handlers' closures: each is kept here for as long as its target copy lives.
        /// </summary>
        private static readonly ConditionalWeakTable<object, List<Delegate>> WeakHandlersByTarget = new ConditionalWeakTable<object, List<Delegate>>();

        public static OptimizedObservableCollection<TOuter> CreateSynchronizedReversedCopy<TOuter>(this OptimizedObservableCollection<TOuter> sourceCollection, out IDisposable subscription)
        {
            // The copy starts out reversed, which the handler's mirrored indices rely on from the
            // first change onward.
            var reversedCopy = sourceCollection.CreateReversedCopy();
            subscription = sourceCollection.SynchronizeReversedTo(reversedCopy);
            return reversedCopy;
        }

        public static IDisposable SynchronizeReversedTo<T>(this OptimizedObservableCollection<T> sourceCollection, OptimizedObservableCollection<T> targetCollection)
        {
            // The add lambda and the remove lambda refer to the same local function, so the remove
            // detaches exactly the handler that was added.
            return new Action(() => sourceCollection.CollectionChanged += OnCollectionChanged).ExecuteWithDisposeAction(() => sourceCollection.CollectionChanged -= OnCollectionChanged);

            void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
            {
                args.SynchronizeReversedTo(targetCollection);
            }
        }

        /// <summary>
        /// Nothing is returned to unsubscribe with; the link lasts as long as the weak handler
        /// stays registered and its closure stays in the table.
        /// </summary>
        public static OptimizedObservableCollection<TOuter> CreateWeaklySynchronizedReversedCopy<TOuter>(this OptimizedObservableCollection<TOuter> sourceCollection)
        {
            var reversedCopy = sourceCollection.CreateReversedCopy();
            sourceCollection.WeaklySynchronizeReversedTo(reversedCopy);
            return reversedCopy;
        }

        public static void WeaklySynchronizeReversedTo<T>(this OptimizedObservableCollection<T> sourceCollection, OptimizedObservableCollection<T> targetCollection)
        {
            EventHandler<NotifyCollectionChangedEventArgs> handler = (sender, args) => args.SynchronizeReversedTo(targetCollection);
            // Each call adds one more handler to the list and one more registration, so calling
            // twice for the same pair mirrors every change twice.
            WeakHandlersByTarget.GetOrCreateValue(targetCollection).Add(handler);
            WeakEventManager<OptimizedObservableCollection<T>, NotifyCollectionChangedEventArgs>.AddHandler(
                sourceCollection,
                "CollectionChanged",
                handler);
        }
    }
}
