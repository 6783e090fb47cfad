/*
 * Carries one item property change to callbacks: the collection being watched, the item whose
 * PropertyChanged was raised, and the event arguments it raised. All three values are fixed in the
 * constructor.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace CommonLightweightUtils.Collections.CollectionItemPropertyChanges
{
    public class CollectionItemPropertyChangedInfo<T>
    {
        public CollectionItemPropertyChangedInfo(
            IList<T> ownerCollection,
            T ownerCollectionItem,
            PropertyChangedEventArgs propertyChangedEventArgs)
        {
            OwnerCollection = ownerCollection;
            OwnerCollectionItem = ownerCollectionItem;
            PropertyChangedEventArgs = propertyChangedEventArgs;
        }

        public IList<T> OwnerCollection { get; }

        public T OwnerCollectionItem { get; }

        public PropertyChangedEventArgs PropertyChangedEventArgs { get; }
    }
}
