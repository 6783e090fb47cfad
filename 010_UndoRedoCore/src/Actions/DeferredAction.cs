/*
 * Forwards each IUndoableAction call to a wrapped action. Do, Description and AffectedElements
 * come from DecoratedDoAction, and Undo comes from DecoratedUndoDoAction.
 */
using System.Collections.Generic;
using UndoRedo.Contracts;

namespace UndoRedo.Core.Actions
{
    /// <summary>
    /// Deffered IUndoableAction implementation that proxies the concrete IUndoableActions
    /// </summary>
    public class DeferredAction : IUndoableAction
    {
        public DeferredAction(IUndoableAction decoratedDoAction)
        {
            DecoratedDoAction = decoratedDoAction;
            // Both properties start as the same action, so replacing either one later routes only
            // Do or only Undo to a different action.
            DecoratedUndoDoAction = decoratedDoAction;
        }

        public IUndoableAction DecoratedDoAction { get; set; }

        public IUndoableAction DecoratedUndoDoAction { get; set; }

        public string Description => DecoratedDoAction.Description;

        public IEnumerable<IUndoAffectedElement> AffectedElements => DecoratedDoAction.AffectedElements;

        public void Dispose()
        {
            DecoratedDoAction.Dispose();
            DecoratedUndoDoAction.Dispose();

            // Once both are nulled, every member here dereferences null, so the instance cannot be
            // used after Dispose.
            DecoratedDoAction = null;
            DecoratedUndoDoAction = null;
        }

        public void Do()
        {
            DecoratedDoAction.Do();
        }

        public void Undo()
        {
            DecoratedUndoDoAction.Undo();
        }
    }
}
