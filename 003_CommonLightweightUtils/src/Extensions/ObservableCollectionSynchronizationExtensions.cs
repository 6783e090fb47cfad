/*
 * Builds a new OptimizedObservableCollection<T> from the source's items in reverse order using
 * LINQ Reverse, so a, b, c becomes c, b, a. A null source throws ArgumentNullException.
 */
using System.Linq;
using CommonLightweightUtils.Collections.OptimizedObservableCollection;

namespace CommonLightweightUtils.Extensions
{
    public static class ObservableCollectionSynchronizationExtensions
    {
        public static OptimizedObservableCollection<T> CreateReversedCopy<T>(
            this OptimizedObservableCollection<T> sourceCollection)
        {
            if (sourceCollection == null)
            {
                throw new System.ArgumentNullException(nameof(sourceCollection));
            }

            return new OptimizedObservableCollection<T>(sourceCollection.Reverse());
        }
    }
}
