using System;
using System.Collections.Generic;
using UndoRedo.Contracts;
using UndoRedo.Core.Additional;
using UndoRedo.Core.Extensions;

namespace UndoRedo.Core.Actions
{
    /// <summary>
    /// Proxy action to implement a UndoableForm that takes up changes until its closed by the Form uses it.
    /// InitAction -> only first time before first do
    /// DoAction -> for redo
    /// FinalizationAction -> Finalization (really only once (dispose))
    /// UndoAction -> Undo Action + if FinalizationAction should be overwritten / delayed because was called during Undo-Stack do
    /// </summary>
    public class UndoableDeploymentAction<T> : IUndoableAction where T : class
    {
        #region Private Member

        private T _contextElement;

        // First Initialization Do Action
        private Action<T> _initAction;

        // Redo Action
        private Action<T> _doAction;

        // Undo Action
        private Action<T> _undoAction;

        // Finally disposal if needed 
        private Action<T> _finalizationAction;

        // Stateful variable
        private Action _doExecuteAction;

        public string Description { get; }

        #endregion

        /// <summary>
        /// Ctor with mandatory parameters
        /// </summary>
        public UndoableDeploymentAction(string description, T contextElement, Action<T> initAction, Action<T> doAction, Action<T> undoAction, Action<T> finalizationAction)
        {
            Description = description;
            _contextElement = contextElement;
            _initAction = initAction;
            _doAction = doAction;
            _undoAction = undoAction;
            _finalizationAction = finalizationAction;

            AffectedElements = new List<IUndoAffectedElement>
            {
                new UndoAffectedElementDecorator<T>(_contextElement)
            };

            // The first Do runs the init action; every later Do runs the redo action.
            _doExecuteAction = DoInit;
        }

        #region Implementation of IUndoableAction

        /// <summary>
        /// Finalization runs once. Every delegate is then swapped for a no-op and the context is
        /// dropped, so any later Do, Undo or Dispose does nothing instead of running against
        /// released state.
        /// </summary>
        public void Dispose()
        {
            _finalizationAction(_contextElement);

            _finalizationAction = _ => { };
            _initAction = _ => { };
            _doAction = _ => { };
            _undoAction = _ => { };
            _contextElement = null;
            _doExecuteAction = () => { };
        }

        //will be on first call left over
        private void DoInit()
        {
            _initAction(_contextElement);

            // The switch happens only after init returns, so an init that throws is tried again on
            // the next Do.
            _doExecuteAction = DoOtherwise;
        }

        private void DoOtherwise()
        {
            _doAction(_contextElement);
        }

        public void Do()
        {
            _doExecuteAction();
        }

        public void Undo()
        {
            _undoAction(_contextElement);
        }

        public IEnumerable<IUndoAffectedElement> AffectedElements { get; }

        #endregion
    }

    /// <summary>
    /// UndoableViewDeploymentActionBuilder which helps building a UndoableDeploymentAction. Can be used to Deploy Views out of Services.
    /// </summary>
    public static class UndoableDeploymentActionBuilderExtensions
    {
        /// <summary>
        /// Use as shortcut an undoableAction instead of all Do/Undo actions
        /// Therefor use sub undoableAction too.
        /// </summary>
        public static UndoableDeploymentActionBuilder<T> WithPreviewUndoableAction<T>(this UndoableDeploymentActionBuilder<T> undoableActionBuilder, IUndoableAction undoableAction) where T : class
        {
            // Init and redo both call Do on the inner action, and finalization disposes it. The
            // preview steps run the inner action before the main steps.
            undoableActionBuilder.WithPreviewInitAction(_ => undoableAction.Do());
            undoableActionBuilder.WithPreviewDoAction(_ => undoableAction.Do());
            undoableActionBuilder.WithPreviewUndoAction(_ => undoableAction.Undo());
            undoableActionBuilder.WithPreviewItemFinalizationAction(_ => undoableAction.Dispose());

            return undoableActionBuilder;
        }

        public static UndoableDeploymentActionBuilder<T> WithPostUndoableAction<T>(this UndoableDeploymentActionBuilder<T> undoableActionBuilder, IUndoableAction undoableAction) where T : class
        {
            // Same mapping as the preview variant, but the inner action runs after the main steps.
            undoableActionBuilder.WithPostInitAction(_ => undoableAction.Do());
            undoableActionBuilder.WithPostDoAction(_ => undoableAction.Do());
            undoableActionBuilder.WithPostUndoAction(_ => undoableAction.Undo());
            undoableActionBuilder.WithPostItemFinalizationAction(_ => undoableAction.Dispose());

            return undoableActionBuilder;
        }
    }
}
