using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace CommonLightweightUtils.Collections.OptimizedObservableCollection
{
    /// <summary>
    /// An ObservableCollection whose AddRange and RemoveRange raise one Add or Remove notification
    /// for the whole batch, never a Reset.
    /// </summary>
    public class OptimizedObservableCollection<T> : ObservableCollection<T>, IOptimizedCollection<T>
    {
        public OptimizedObservableCollection()
        {
        }

        public OptimizedObservableCollection(IEnumerable<T> collection) : base(collection)
        {
        }

        /// <summary>
        /// Appends the items; the notification carries them all with the index of the first.
        /// </summary>
        public void AddRange(IEnumerable<T> items)
        {
            CheckReentrancy();
            var addedItems = items.ToList();
            if (addedItems.Count == 0)
                return;

            var startIndex = Count;
            addedItems.ForEach(Items.Add);
            RaiseBatchChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, addedItems, startIndex));
        }

        /// <summary>
        /// Removes the first occurrence of each item; items not held are skipped. The removed
        /// items may stand anywhere, so the notification carries no index.
        /// </summary>
        public void RemoveRange(IEnumerable<T> items)
        {
            CheckReentrancy();
            var removedItems = items.ToList().Where(Items.Remove).ToList();
            if (removedItems.Count == 0)
                return;

            RaiseBatchChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, removedItems));
        }

        private void RaiseBatchChanged(NotifyCollectionChangedEventArgs args)
        {
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(Count)));
            OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
            OnCollectionChanged(args);
        }
    }
}
