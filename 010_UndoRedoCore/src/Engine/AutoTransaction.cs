/*
 * Ties the end of a transaction to Dispose, so it fits a using block. By default disposal rolls
 * the transaction back. After SuggestAutoCommit, disposal commits when the transaction holds any
 * action and rolls it back when it is empty.
 */
using System;
using UndoRedo.Contracts;

namespace UndoRedo.Core.Engine
{
    public class AutoTransaction : IAutoTransaction, IDisposable
    {
        private Action _disposeAction;
        private readonly IUndoTransaction _transaction;

        public AutoTransaction(IUndoTransaction transaction)
        {
            _transaction = transaction;
            _disposeAction = InternalRollback;
        }

        /// <inheritdoc />
        public string Description => _transaction.Description;

        /// <inheritdoc />
        public void SuggestAutoCommit() => this._disposeAction = InternalCommitIfNotEmpty;

        private void InternalCommitIfNotEmpty()
        {
            if (!_transaction.IsEmpty)
            {
                _transaction.Commit();
            }
            else
            {
                _transaction.Rollback();
            }
        }

        private void InternalRollback()
        {
            _transaction.Rollback();
        }

        public void Dispose()
        {
            // Whichever action was set last decides the outcome, so SuggestAutoCommit counts only
            // when it is called before disposal.
            this._disposeAction();
            // prevent further dispose actions
            this._disposeAction = () => { };
        }
    }
}
