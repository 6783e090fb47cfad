using System;
using System.Collections.Generic;
using UndoRedo.Contracts;
using CommonLightweightUtils.Memento;

namespace UndoRedo.Core.Actions
{
    /// <summary>
    /// CaretakerUndoableAction to ensure a pre-defined Object state when performed an Undo/Redo
    /// </summary>
    public class DeferredUndoableCaretakerAction<T, TMemento> : IUndoableAction where T : IUndoAffectedElement
    {
        #region Private Member

        /// <summary>
        /// The description of the Actual performed Action
        /// </summary>
        public string Description { get; }

        private readonly TMemento _initialMemento;
        private readonly TMemento _changedMemento;

        #endregion

        #region Constructor

        /// <summary>
        /// Uses a no-op post change action.
        /// </summary>
        public DeferredUndoableCaretakerAction(string description, T affectedElement, TMemento initialMemento, TMemento changedMemento, IOriginator<TMemento> originator) : this(description, affectedElement, initialMemento, changedMemento, originator,
            () => { })
        {
        }

        /// <summary>
        /// Both mementos are captured before construction, so Do and Undo only restore them and
        /// record nothing new.
        /// </summary>
        public DeferredUndoableCaretakerAction(string description, T affectedElement, TMemento initialMemento, TMemento changedMemento, IOriginator<TMemento> originator, Action postChangeAction)
        {
            Description = description;
            _initialMemento = initialMemento;
            _changedMemento = changedMemento;
            _originator = originator;
            _postChangeAction = postChangeAction;

            AffectedElements = new List<IUndoAffectedElement>
            {
                affectedElement
            };
        }

        #endregion

        #region Member

        private readonly IOriginator<TMemento> _originator;

        /// <summary>
        /// A Post Change optional Action e.g. to ensure that data has been ensure as dirty -> this was only for a optical like correction for regions wthich are all from this time removed
        /// </summary>
        private readonly Action _postChangeAction;

        public IEnumerable<IUndoAffectedElement> AffectedElements { get; }

        #endregion

        #region Public Methods

        public void Do()
        {
            _originator.RestoreFromMemento(_changedMemento);
            // Runs after every restore in both directions, so it always sees the restored state.
            _postChangeAction();
        }

        public void Undo()
        {
            _originator.RestoreFromMemento(_initialMemento);
            _postChangeAction();
        }

        /// <summary>
        /// Nothing is released; the mementos stay referenced for as long as the action lives.
        /// </summary>
        public void Dispose()
        {
        }

        #endregion
    }
}
