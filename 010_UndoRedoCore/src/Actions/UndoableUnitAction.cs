using System;
using System.Collections.Generic;
using UndoRedo.Contracts;
using UndoRedo.Core.Additional;

namespace UndoRedo.Core.Actions
{
    /// <summary>
    /// UndoableAction is an implementation of IUndoableAction and has public available configuration
    /// </summary>
    public class UndoableUnitAction<T> : IUndoableAction
    {

        #region Private Member

        // The Element/Context on which the action will be executed
        private T _affectedElement;
        // The prior Do action
        private Action<T> _doAction;
        // The formal undo action
        private Action<T> _undoAction;
        // When the Action was completed try to cleanup -> this will called during the Undo/Redo Disposal Route!
        private Action<T> _finalizationAction;

        #endregion

        /// <summary>
        /// Ctor with mandatory parameters/values
        /// </summary>
        public UndoableUnitAction(string description, T affectedElement, Action<T> doAction, Action<T> undoAction, Action<T> finalizationAction = null)
        {
            Description = description;
            _affectedElement = affectedElement;
            _doAction = doAction;
            _undoAction = undoAction;
            // A null finalization is replaced with a no-op.
            _finalizationAction = finalizationAction ?? (_ => { });

            // An element that is already an IUndoAffectedElement is used as it is; any other value
            // is wrapped in a decorator so the list always has one entry.
            AffectedElements = new System.Collections.ObjectModel.Collection<IUndoAffectedElement>() { affectedElement as IUndoAffectedElement ?? new UndoAffectedElementDecorator<T>(affectedElement) };
        }

        #region Implementation of IUndoableAction

        /// <summary>
        /// On transaction is completed or rolled back enforce cleanup
        /// </summary>
        public void Dispose()
        {
            // Finalization runs once. After that all delegates are no-ops and the element is reset
            // to its default, so repeated Dispose or later Do and Undo calls do nothing.
            _finalizationAction(_affectedElement);

            _finalizationAction = _ => { };
            _doAction = _ => { };
            _undoAction = _ => { };
            _affectedElement = default(T);
        }

        /// <summary>
        /// Do/Redo action which might perform changes on the model -> will be recorded in the undo stack during a transaction is active
        /// </summary>
        public void Do()
        {
            _doAction(_affectedElement);
        }

        /// <summary>
        /// Undo action which might performs changes on the model -> will be recorded in the stack during a transaction is active
        /// </summary>
        public void Undo()
        {
            _undoAction(_affectedElement);
        }

        public string Description { get; }
        public IEnumerable<IUndoAffectedElement> AffectedElements { get; }
        #endregion
    }
}
