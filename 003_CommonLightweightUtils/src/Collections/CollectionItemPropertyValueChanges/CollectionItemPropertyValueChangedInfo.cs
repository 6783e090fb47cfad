using System.Collections.Generic;
using CommonLightweightUtils.PropertyChanged;

namespace CommonLightweightUtils.Collections.CollectionItemPropertyValueChanges
{
    /// <summary>
    /// Payload passed to callbacks: the owning collection, the item that raised the event and the
    /// old and new value of its property.
    /// </summary>
    public class CollectionItemPropertyValueChangedInfo<T>
    {
        public CollectionItemPropertyValueChangedInfo(
            IList<T> ownerCollection,
            T ownerCollectionItem,
            PropertyValueChangedEventArgs<object> propertyValueChangedEventArgs)
        {
            OwnerCollection = ownerCollection;
            OwnerCollectionItem = ownerCollectionItem;
            PropertyValueChangedEventArgs = propertyValueChangedEventArgs;
        }

        public IList<T> OwnerCollection { get; }

        public T OwnerCollectionItem { get; }

        public PropertyValueChangedEventArgs<object> PropertyValueChangedEventArgs { get; }
    }
}
