/*
 * Groups child actions into one undo step: Do runs them in list order, Undo runs them in reverse,
 * and Dispose disposes each child in list order. AffectedElements concatenates the children's
 * elements lazily on every read, so an element shared by two children appears twice.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using UndoRedo.Contracts;
using System.Linq;

namespace UndoRedo.Core.Actions
{
    public class UndoableCompositeAction : IUndoableAction
    {
        private readonly IImmutableList<IUndoableAction> _compositeUndoableActions;

        /// <summary>
        /// The params array is copied into an immutable list, so later changes to the caller's
        /// array do not reach the composite.
        /// </summary>
        public UndoableCompositeAction(string localizedDescription, params IUndoableAction[] compositeUndoableActions)
            : this(localizedDescription, compositeUndoableActions.ToImmutableList())
        {
        }

        public UndoableCompositeAction(string localizedDescription, IImmutableList<IUndoableAction> compositeUndoableActions)
        {
            Description = localizedDescription;

            _compositeUndoableActions = compositeUndoableActions;
        }

        public string Description { get; }

        public IEnumerable<IUndoAffectedElement> AffectedElements
        {
            get { return _compositeUndoableActions.SelectMany(x => x.AffectedElements); }
        }

        /// <summary>
        /// For children [a, b, c], Do calls a, b, c in turn, and an exception from one child stops
        /// the rest.
        /// </summary>
        public void Do()
        {
            foreach (IUndoableAction undoableAction in _compositeUndoableActions)
            {
                undoableAction.Do();
            }
        }

        /// <summary>
        /// Children are undone in reverse order, so a child that depends on an earlier one is
        /// undone first.
        /// </summary>
        public void Undo()
        {
            foreach (IUndoableAction undoableAction in _compositeUndoableActions.Reverse())
            {
                undoableAction.Undo();
            }
        }

        public void Dispose()
        {
            foreach (IUndoableAction undoableAction in _compositeUndoableActions)
            {
                undoableAction.Dispose();
            }
        }
    }
}
