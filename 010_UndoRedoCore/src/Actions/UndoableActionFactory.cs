/*
 * Wraps a set of actions as one UndoableCompositeAction, or returns an EmptyUndoableAction that
 * carries the description when there is nothing to wrap.
 */
using System.Linq;
using System.Collections.Immutable;
using UndoRedo.Contracts;

namespace UndoRedo.Core.Actions
{
    /// <summary>
    /// UndoableActionFactory that is used to create a most generic IUndoableAction without any type context and reduce the need for extra classes
    /// </summary>
    public static class UndoableActionFactory
    {
        public static IUndoableAction CreateFilteredUndoableComposeActionOrEmpty(string localizedDescription, params IUndoableAction[] compositeUndoableActions)
        {
            // Nulls are dropped first. For example, (null, a, null) becomes a composite of just a,
            // and (null, null) becomes an empty action.
            return CreateUndoableComposeActionOrEmpty(localizedDescription, compositeUndoableActions.Where(action => action != null).ToArray());
        }

        public static IUndoableAction CreateUndoableComposeActionOrEmpty(string localizedDescription, params IUndoableAction[] compositeUndoableActions)
        {
            // A null array reaches Any() and throws there rather than producing an empty action.
            if (!compositeUndoableActions.Any())
            {
                return new EmptyUndoableAction(localizedDescription);
            }

            return new UndoableCompositeAction(localizedDescription, compositeUndoableActions);
        }

        /// <summary>
        /// The same rule applies to an immutable list, which the composite keeps as given instead
        /// of copying it.
        /// </summary>
        public static IUndoableAction CreateUndoableComposeActionOrEmpty(string localizedDescription, IImmutableList<IUndoableAction> compositeUndoableActions)
        {
            if (!compositeUndoableActions.Any())
            {
                return new EmptyUndoableAction(localizedDescription);
            }

            return new UndoableCompositeAction(localizedDescription, compositeUndoableActions);
        }
    }
}
