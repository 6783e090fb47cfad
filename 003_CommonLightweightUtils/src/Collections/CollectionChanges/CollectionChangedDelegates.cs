using System.Collections.Generic;

namespace CommonLightweightUtils.Collections.CollectionChanges
{
    public delegate void CollectionChangedDelegate<T>(CollectionChangedInfo<T> collectionChangedInfo);

    public delegate void CollectionAddDelegate<T>(IList<T> collection, IList<T> addedItems);

    public delegate void CollectionRemoveDelegate<T>(IList<T> collection, IList<T> removedItems);

    public delegate void CollectionReplaceDelegate<T>(IList<T> collection, int index, T oldItem, T newItem);

    public delegate void CollectionMoveDelegate<T>(IList<T> collection, int oldIndex, int newIndex);

    public delegate void CollectionResetDelegate<T>(IList<T> collection);
}
