/*
 * Applies one do, one undo and one optional finalization delegate to a whole sequence of affected
 * elements, passing that same sequence to every call. Dispose runs finalization once and then
 * swaps every delegate for a no-op, so later Do, Undo or Dispose calls do nothing.
 */
using System;
using System.Collections.Generic;
using UndoRedo.Contracts;

namespace UndoRedo.Core.Actions
{
    /// <summary>
    /// Simple UndoableBulkAction to process a Action on typed IUndoAffectedElement (multiple times)
    /// </summary>
    public class UndoableBulkAction<T> : IUndoableAction where T : IUndoAffectedElement
    {
        #region Private Member

        private IEnumerable<T> _affectedElements;
        private Action<IEnumerable<T>> _doAction;
        private Action<IEnumerable<T>> _undoAction;
        private Action<IEnumerable<T>> _finalizationAction;

        #endregion

        #region Public Member

        public string Description { get; }

        public IEnumerable<IUndoAffectedElement> AffectedElements
        {
            get
            {
                // The cast relies on IEnumerable<T> covariance. After Dispose this returns null.
                return (IEnumerable<IUndoAffectedElement>)_affectedElements;
            }
        }

        #endregion

        /// <summary>
        /// Ctor with mandatory parameters
        /// </summary>
        public UndoableBulkAction(string description, IEnumerable<T> affectedElements, Action<IEnumerable<T>> doAction, Action<IEnumerable<T>> undoAction, Action<IEnumerable<T>> finalizationAction = null)
        {
            Description = description;
            _affectedElements = affectedElements;
            _doAction = doAction;
            _undoAction = undoAction;
            // A missing finalization becomes a no-op, so Dispose can call it unconditionally.
            _finalizationAction = finalizationAction ?? (_ => { });
        }

        #region Implementation of IUndoableAction

        public void Dispose()
        {
            // Finalization runs before the elements are cleared, so it still receives them.
            _finalizationAction(_affectedElements);

            _finalizationAction = _ => { };
            _doAction = _ => { };
            _undoAction = _ => { };
            _affectedElements = null;
        }

        public void Do()
        {
            _doAction(_affectedElements);
        }

        public void Undo()
        {
            _undoAction(_affectedElements);
        }

        #endregion
    }
}
