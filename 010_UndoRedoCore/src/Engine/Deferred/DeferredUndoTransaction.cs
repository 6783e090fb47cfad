using System;
using UndoRedo.Contracts;

namespace UndoRedo.Core.Engine.Deferred
{
    /// <summary>
    /// Routes Execute to the deferring service and flushes the collected actions before the inner
    /// transaction commits or rolls back.
    /// </summary>
    internal sealed class DeferredUndoTransaction : IUndoTransaction
    {
        private readonly IUndoTransaction _decoratedUndoTransaction;
        private readonly Action<IUndoableAction> _handleExecute;
        private readonly Action _handleCommit;
        private readonly Action _handleRollback;

        public DeferredUndoTransaction(IUndoTransaction decoratedUndoTransaction, Action<IUndoableAction> handleExecute, Action handleCommit, Action handleRollback)
        {
            this._decoratedUndoTransaction = decoratedUndoTransaction;
            this._handleExecute = handleExecute;
            this._handleCommit = handleCommit;
            this._handleRollback = handleRollback;
        }

        public string Description => this._decoratedUndoTransaction.Description;

        public bool IsCommited => this._decoratedUndoTransaction.IsCommited;

        public bool IsEmpty => this._decoratedUndoTransaction.IsEmpty;

        public void Rollback()
        {
            // Flushing happens first, so the collected actions are recorded and then undone by the
            // inner rollback.
            this._handleRollback();
            this._decoratedUndoTransaction.Rollback();
        }

        public void Commit()
        {
            // Flushing happens first, so the inner transaction is not empty when its commit is
            // checked.
            this._handleCommit();
            this._decoratedUndoTransaction.Commit();
        }

        public void Execute(IUndoableAction item)
        {
            this._handleExecute(item);
        }
    }
}
