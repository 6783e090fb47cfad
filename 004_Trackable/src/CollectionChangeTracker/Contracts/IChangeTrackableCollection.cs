/*
 * Marks a type that exposes a collection change tracker over TDecorated items.
 */
namespace Trackable.CollectionChangeTracker.Contracts
{
    public interface IChangeTrackableCollection<TDecorated> where TDecorated : class
    {
        ICollectionChangeTracker<TDecorated> CollectionChangeTracker { get; }
    }
}
