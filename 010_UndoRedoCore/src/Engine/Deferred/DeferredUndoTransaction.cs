/*
 * Wraps a transaction of the wrapped undo service for DeferredUndoService. Execute goes only to
 * the owner's handler and never to the inner transaction. Commit and rollback first call the
 * owner's handler, which flushes the deferred actions, and only then the inner transaction.
 */
using System;
using UndoRedo.Contracts;

namespace UndoRedo.Core.Engine.Deferred
{
    internal sealed class DeferredUndoTransaction : IUndoTransaction
    {
        private readonly IUndoTransaction _decoratedUndoTransaction;
        private readonly Func<bool> _hasDeferredActions;
        private readonly Action<IUndoableAction> _handleExecute;
        private readonly Action _handleCommit;
        private readonly Action _handleRollback;

        public DeferredUndoTransaction(IUndoTransaction decoratedUndoTransaction, Func<bool> hasDeferredActions, Action<IUndoableAction> handleExecute, Action handleCommit, Action handleRollback)
        {
            this._decoratedUndoTransaction = decoratedUndoTransaction;
            this._hasDeferredActions = hasDeferredActions;
            this._handleExecute = handleExecute;
            this._handleCommit = handleCommit;
            this._handleRollback = handleRollback;
        }

        public string Description => this._decoratedUndoTransaction.Description;

        public bool IsCommited => this._decoratedUndoTransaction.IsCommited;

        /// <summary>
        /// Actions still deferred count too: they are handed on when this transaction commits.
        /// </summary>
        public bool IsEmpty => this._decoratedUndoTransaction.IsEmpty && !this._hasDeferredActions();

        public void Rollback()
        {
            // The flush must come first, because the flushed actions can join the inner
            // transaction only while it is still open.
            this._handleRollback();
            this._decoratedUndoTransaction.Rollback();
        }

        public void Commit()
        {
            this._handleCommit();
            this._decoratedUndoTransaction.Commit();
        }

        public void Execute(IUndoableAction item)
        {
            // The inner transaction sees the action only when it is flushed at commit or rollback.
            this._handleExecute(item);
        }
    }
}
