/*
 * Decorates another undo service. Actions executed through it run at once but reach the wrapped
 * service's history only when a transaction started here commits or rolls back. At that point
 * every collected entry is pushed into the wrapped service's innermost open transaction. Each
 * entry is keyed by its affected elements' object IDs plus its description, so repeating an action
 * on the same elements keeps one entry. Everything else goes straight to the wrapped service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using UndoRedo.Contracts;
using UndoRedo.Core.Actions;

namespace UndoRedo.Core.Engine.Deferred
{
    public sealed class DeferredUndoService : IUndoService
    {
        private readonly IUndoService _decoratedUndoService;
        /// <summary>
        /// Emptied whenever a transaction started here commits or rolls back.
        /// </summary>
        private readonly Dictionary<string, DeferredAction> _deferredUndoableActions;
        /// <summary>
        /// Numbers objects by instance, not by equality, and keeps each number for the lifetime of
        /// this service.
        /// </summary>
        private readonly ObjectIDGenerator _objectIdGenerator;

        public DeferredUndoService(IUndoService decoratedUndoService)
        {
            this._decoratedUndoService = decoratedUndoService;
            this._deferredUndoableActions = new Dictionary<string, DeferredAction>();
            this._objectIdGenerator = new ObjectIDGenerator();
        }

        public IAutoTransaction StartAutoTransaction(string title, params IUndoAffectedElement[] affectedItems)
            => new AutoTransaction(StartTransaction(title, affectedItems));

        /// <summary>
        /// With UndoService wrapped, a rollback also undoes the flushed actions, since they join
        /// the transaction before it rolls back.
        /// </summary>
        public IUndoTransaction StartTransaction(string title, params IUndoAffectedElement[] affectedItems)
            => new DeferredUndoTransaction(
                this._decoratedUndoService.StartTransaction(title, affectedItems),
                () => _deferredUndoableActions.Count > 0,
                Execute,
                ExecuteDeferredOnInternalCommitOrRollback,
                ExecuteDeferredOnInternalCommitOrRollback);

        /// <summary>
        /// Hands every collected action to the wrapped service, which appends them to its innermost
        /// open transaction without running them again (they ran when executed here), then forgets
        /// them, so the next transaction does not hand them on again.
        /// </summary>
        private void ExecuteDeferredOnInternalCommitOrRollback()
        {
            foreach (var deferredAction in _deferredUndoableActions)
            {
                this._decoratedUndoService.Push(deferredAction.Value);
            }
            _deferredUndoableActions.Clear();
        }

        public void Execute(IUndoableAction undoableAction)
        {
            var uid = GenerateUid(undoableAction);

            // E.g. the key "3_7_Move" seen again: the entry stays, and only its DecoratedDoAction
            // becomes the newer action.
            if (_deferredUndoableActions.TryGetValue(uid, out var deferredAction))
            {
                deferredAction.DecoratedDoAction = undoableAction;
            }
            else
            {
                this._deferredUndoableActions.Add(uid, new DeferredAction(undoableAction));
            }

            // Runs even when no transaction is open; only the recording is put off.
            undoableAction.Do();
        }

        public void Push(IUndoableAction undoableAction) => this._decoratedUndoService.Push(undoableAction);

        public string Undo() => this._decoratedUndoService.Undo();

        public string Redo() => this._decoratedUndoService.Redo();

        public IReadOnlyCollection<string> UndoActions => this._decoratedUndoService.UndoActions;

        public IReadOnlyCollection<string> RedoActions => this._decoratedUndoService.RedoActions;

        private string GenerateUid(IUndoableAction undoableAction)
        {
            // With no affected elements, the key is just "_" plus the description.
            var selector = undoableAction.AffectedElements.Select(x => this._objectIdGenerator.GetId(x, out _));
            return string.Join("_", selector) + "_" + undoableAction.Description;
        }

        public event EventHandler UndoRedoStackChanged
        {
            add => this._decoratedUndoService.UndoRedoStackChanged += value;
            remove => this._decoratedUndoService.UndoRedoStackChanged -= value;
        }

        public void CleanUp() => this._decoratedUndoService.CleanUp();
    }
}
