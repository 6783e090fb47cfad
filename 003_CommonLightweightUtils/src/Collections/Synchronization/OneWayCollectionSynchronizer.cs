using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace CommonLightweightUtils.Collections.Synchronization
{
    /// <summary>
    /// Keeps target lists equal to the converted items of a source collection. It subscribes in
    /// its constructor, so handlers the source had before run before the targets change.
    /// </summary>
    public sealed class OneWayCollectionSynchronizer<TSource, TTarget> : IDisposable
    {
        private readonly ObservableCollection<TSource> _source;
        private readonly Func<TSource, TTarget> _convert;
        private readonly List<IList<TTarget>> _targets = new List<IList<TTarget>>();

        public OneWayCollectionSynchronizer(ObservableCollection<TSource> source, Func<TSource, TTarget> convert)
        {
            _source = source ?? throw new ArgumentNullException(nameof(source));
            _convert = convert ?? throw new ArgumentNullException(nameof(convert));
            _source.CollectionChanged += OnSourceCollectionChanged;
        }

        /// <summary>
        /// Makes the target equal to the converted source, then keeps it so.
        /// </summary>
        public void AddTargetCollection(IList<TTarget> targetCollection)
        {
            Refill(targetCollection);
            _targets.Add(targetCollection);
        }

        public void Dispose()
        {
            _source.CollectionChanged -= OnSourceCollectionChanged;
            _targets.Clear();
        }

        private void Refill(IList<TTarget> target)
        {
            target.Clear();
            foreach (var item in _source)
                target.Add(_convert(item));
        }

        private void OnSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            foreach (var target in _targets)
            {
                switch (e.Action)
                {
                    case NotifyCollectionChangedAction.Add when e.NewStartingIndex >= 0:
                        for (var i = 0; i < e.NewItems.Count; i++)
                            target.Insert(e.NewStartingIndex + i, _convert((TSource)e.NewItems[i]));
                        break;
                    case NotifyCollectionChangedAction.Remove when e.OldStartingIndex >= 0:
                        for (var i = 0; i < e.OldItems.Count; i++)
                            target.RemoveAt(e.OldStartingIndex);
                        break;
                    case NotifyCollectionChangedAction.Replace when e.NewStartingIndex >= 0:
                        for (var i = 0; i < e.NewItems.Count; i++)
                            target[e.NewStartingIndex + i] = _convert((TSource)e.NewItems[i]);
                        break;
                    case NotifyCollectionChangedAction.Move when e.OldItems.Count == 1:
                        var movedItem = target[e.OldStartingIndex];
                        target.RemoveAt(e.OldStartingIndex);
                        target.Insert(e.NewStartingIndex, movedItem);
                        break;
                    default:
                        // A Reset, or a batch whose items carry no index.
                        Refill(target);
                        break;
                }
            }
        }
    }
}
