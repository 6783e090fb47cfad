using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using CommonLightweightUtils.Collections.OptimizedObservableCollection;

namespace CommonLightweightUtils.Collections.Synchronization
{
    /// <summary>
    /// Gives live <see cref="IUniformedCollection{T}"/> views: every change made through them
    /// changes, and notifies from, the collection given.
    /// </summary>
    public static class UniformedCollectionFactory
    {
        public static IUniformedCollection<T> CreateFor<T>(ObservableCollection<T> collection)
            => new ObservableCollectionAdapter<T>(collection);

        /// <summary>
        /// The optimized collection is uniform itself, with batch notifications.
        /// </summary>
        public static IUniformedCollection<T> CreateFor<T>(OptimizedObservableCollection<T> collection)
            => collection;

        private sealed class ObservableCollectionAdapter<T> : Collection<T>, IUniformedCollection<T>
        {
            private readonly ObservableCollection<T> _collection;

            public ObservableCollectionAdapter(ObservableCollection<T> collection) : base(collection)
            {
                _collection = collection;
            }

            public void AddRange(IEnumerable<T> items) => items.ToList().ForEach(Add);

            public void RemoveRange(IEnumerable<T> items) => items.ToList().ForEach(item => Remove(item));

            public void Move(int oldIndex, int newIndex) => _collection.Move(oldIndex, newIndex);
        }
    }
}
