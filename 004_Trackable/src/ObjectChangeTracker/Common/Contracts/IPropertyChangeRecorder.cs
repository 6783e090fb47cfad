/*
 * Marks an object that exposes a tracker of its property changes.
 */
namespace Trackable.ObjectChangeTracker.Common.Contracts
{
    public interface IPropertyChangeRecorder
    {
        IPropertyChangeTracker PropertyChangeTracker { get; }
    }
}
