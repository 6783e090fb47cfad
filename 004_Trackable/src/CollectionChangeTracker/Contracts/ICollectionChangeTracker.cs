/*
 * Reports added items, removed items and collection changes as immutable sets, with a check for
 * whether anything changed.
 */
using System.Collections.Immutable;

namespace Trackable.CollectionChangeTracker.Contracts
{
    public interface ICollectionChangeTracker<T>
    {
        IImmutableSet<T> AddedItems { get; }
        IImmutableSet<T> RemovedItems { get; }
        IImmutableSet<T> CollectionChanges { get; }
        bool AnyCollectionChanges();
    }
}
