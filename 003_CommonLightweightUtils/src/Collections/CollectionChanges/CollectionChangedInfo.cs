/*
 * Pairs a list with the NotifyCollectionChangedEventArgs raised for it, so a callback receives
 * both the collection and what changed in it; both values are fixed in the constructor.
 */
using System.Collections.Generic;
using System.Collections.Specialized;

namespace CommonLightweightUtils.Collections.CollectionChanges
{
    public class CollectionChangedInfo<T>
    {
        public CollectionChangedInfo(
                IList<T> ownerCollection,
                NotifyCollectionChangedEventArgs collectionChangedEventArgs)
        {
            OwnerCollection = ownerCollection;
            CollectionChangedEventArgs = collectionChangedEventArgs;
        }

        public IList<T> OwnerCollection { get; }

        public NotifyCollectionChangedEventArgs CollectionChangedEventArgs { get; }
    }
}
