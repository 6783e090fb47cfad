using System.Collections.ObjectModel;

namespace CommonLightweightUtils.Collections.CollectionItemPropertyChanges
{
    public delegate void CollectionItemPropertyChangedDelegate<T>(CollectionItemPropertyChangedInfo<T> collectionItemPropertyChangedInfo);

    /// <summary>
    /// Selects the inner collection of an outer item; null when the item has none.
    /// </summary>
    public delegate ObservableCollection<TInner> InnerCollectionDelegate<TInner, in TOuter>(TOuter outerItem);
}
