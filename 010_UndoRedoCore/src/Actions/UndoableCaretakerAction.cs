using System;
using System.Collections.Generic;
using UndoRedo.Contracts;
using CommonLightweightUtils.Memento;

namespace UndoRedo.Core.Actions
{
    /// <summary>
    /// CaretakerUndoableAction to ensure a pre-defined Object state when performed an Undo/Redo
    /// </summary>
    public class UndoableCaretakerAction<T, TMemento> : IUndoableAction where T : IUndoAffectedElement
    {
        #region Private Member

        private readonly T _affectedElement;

        // First Initialization Do Action
        private readonly Action<T> _initialDoAction;

        // Redo Action
        private readonly IOriginator<TMemento> _originator;

        /// <summary>
        /// A Post Change optional Action e.g. to ensure that data has been ensure as dirty -> this was only for a optical like correction for regions wthich are all from this time removed
        /// </summary>
        private readonly Action<T> _postChangeAction;

        // Stateful variable
        private Action _doAction;
        private TMemento _initialMemento;
        private TMemento _changedMemento;

        /// <summary>
        /// The description of the Actual performed Action
        /// </summary>
        public string Description { get; }

        #endregion

        /// <summary>
        /// Ctor with mandatory parameters
        /// </summary>
        public UndoableCaretakerAction(string description, T affectedElement, Action<T> initialDoAction, IOriginator<TMemento> originator, Action<T> postChangeAction = null)
        {
            Description = description;
            _affectedElement = affectedElement;
            _initialDoAction = initialDoAction;
            _originator = originator;
            _postChangeAction = postChangeAction ?? (_ => { });

            AffectedElements = new List<IUndoAffectedElement>
            {
                affectedElement
            };

            // The first Do runs the real change and takes the before and after snapshots. Every
            // later Do only restores the after snapshot.
            _doAction = InitialDoAction;
        }

        #region Public Methods

        public void Dispose()
        {
        }

        public void Do()
        {
            _doAction();
            // Runs after both the first Do and every redo.
            _postChangeAction(_affectedElement);
        }

        public void Undo()
        {
            // Calling Undo before the first Do restores a default memento, because _initialMemento
            // is still unset.
            _originator.RestoreFromMemento(_initialMemento);
            _postChangeAction(_affectedElement);
        }

        #endregion

        #region Implementing

        private void InitialDoAction()
        {
            // Snapshot order matters: the state before the change, then the change, then the state
            // after it. That way redo replays the exact result without running initialDoAction
            // again.
            _initialMemento = _originator.GetMemento();
            _initialDoAction(_affectedElement);
            _changedMemento = _originator.GetMemento();
            _doAction = DoAction;
        }

        private void DoAction()
        {
            _originator.RestoreFromMemento(_changedMemento);
        }

        public IEnumerable<IUndoAffectedElement> AffectedElements { get; }

        #endregion
    }
}
