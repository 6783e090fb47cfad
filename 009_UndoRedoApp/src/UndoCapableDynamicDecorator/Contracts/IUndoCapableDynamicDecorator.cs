/*
 * Describes an undo-affected element that exposes its undo service, an instance typed as
 * TInterface, and a property change tracker.
 */
using Trackable.ObjectChangeTracker.Common.Contracts;
using UndoRedo.Contracts;


namespace UndoRedo.App.UndoCapableDynamicDecorator.Contracts
{
	public interface IUndoCapableDynamicDecorator<out TInterface> : IUndoAffectedElement where TInterface : class
    {
        IUndoService UndoService { get; }
	    TInterface ActLikeDecoratedType { get;  }
        IPropertyChangeTracker PropertyChangeTracker { get; }
    }
}
