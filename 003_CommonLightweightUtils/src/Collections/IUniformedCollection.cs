using System.Collections.Generic;

namespace CommonLightweightUtils.Collections
{
    /// <summary>
    /// One list interface over the observable collections, with batch and move operations.
    /// </summary>
    public interface IUniformedCollection<T> : IList<T>
    {
        void AddRange(IEnumerable<T> items);

        void RemoveRange(IEnumerable<T> items);

        void Move(int oldIndex, int newIndex);
    }

    /// <summary>
    /// A collection whose batch operations raise one notification per batch.
    /// </summary>
    public interface IOptimizedCollection<T> : IUniformedCollection<T>
    {
    }
}
