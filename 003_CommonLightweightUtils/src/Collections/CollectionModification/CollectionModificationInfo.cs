using CommonLightweightUtils.Collections.CollectionChanges;
using CommonLightweightUtils.Collections.CollectionItemPropertyValueChanges;

namespace CommonLightweightUtils.Collections.CollectionModification
{
    /// <summary>
    /// Any change of a collection: either a change of the collection itself or a value change of
    /// one of its items; the other property is null.
    /// </summary>
    public class CollectionModificationInfo<T>
    {
        public CollectionModificationInfo(CollectionChangedInfo<T> collectionChangedInfo)
        {
            CollectionChangedInfo = collectionChangedInfo;
        }

        public CollectionModificationInfo(CollectionItemPropertyValueChangedInfo<T> collectionItemPropertyValueChangedInfo)
        {
            CollectionItemPropertyValueChangedInfo = collectionItemPropertyValueChangedInfo;
        }

        public CollectionChangedInfo<T> CollectionChangedInfo { get; }

        public CollectionItemPropertyValueChangedInfo<T> CollectionItemPropertyValueChangedInfo { get; }
    }
}
