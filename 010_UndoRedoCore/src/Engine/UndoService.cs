/*
 * Keeps undo history as transactions on three stacks: open transactions with the innermost on top,
 * the undo history and the redo history. A transaction started here is pushed as open and reports
 * its own commit or rollback back through callbacks. A commit inside another open transaction
 * becomes one action of the outer one; only an outermost commit lands on the undo stack, and it
 * empties and disposes the redo stack. Undo and Redo move transactions between the history stacks
 * and are refused while any transaction is open. A failing step disposes both histories.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UndoRedo.Contracts;

namespace UndoRedo.Core.Engine
{
    public sealed class UndoService : IUndoService, IDisposable
    {
        /// <summary>
        /// Open transactions; nesting order is enforced by the commit and rollback callbacks, which
        /// accept only the top one.
        /// </summary>
        private readonly Stack<UndoTransaction> _transactionStack = new Stack<UndoTransaction>();
        private readonly Stack<UndoTransaction> _undoTransactionStack = new Stack<UndoTransaction>();
        private readonly Stack<UndoTransaction> _redoTransactionStack = new Stack<UndoTransaction>();

        public IAutoTransaction StartAutoTransaction(string title, params IUndoAffectedElement[] affectedItems)
            => new AutoTransaction(StartTransaction(title, affectedItems: affectedItems));

        public IUndoTransaction StartTransaction(string title, params IUndoAffectedElement[] affectedItems)
        {
            // A transaction needs at least one affected element, so null and an empty array are
            // both refused.
            if (affectedItems == null || !(affectedItems.Any()))
            {
                throw new ArgumentException(nameof(affectedItems));
            }

            // The callbacks run inside the transaction's Commit and Rollback, after it has set its
            // own state.
            var undoTransaction = new UndoTransaction(title, affectedItems, HandleCommitedTransaction, ValidateAndRemoveFinishedTransaction);

            this._transactionStack.Push(undoTransaction);
            return undoTransaction;
        }

        public void Dispose()
        {
            // Open transactions are left as they are, and no change event is raised.
            SafelyCleanUpTransactionStack(_undoTransactionStack);
            SafelyCleanUpTransactionStack(_redoTransactionStack);
        }

        public event EventHandler UndoRedoStackChanged;
        /// <summary>
        /// Stack enumeration starts at the top, so the most recent entry comes first: committing
        /// "A" then "B" lists "B", "A".
        /// </summary>
        public IReadOnlyCollection<string> UndoActions => this._undoTransactionStack.Select(a => a.Description).ToList();
        public IReadOnlyCollection<string> RedoActions => this._redoTransactionStack.Select(a => a.Description).ToList();
        public bool CanUndo => this._undoTransactionStack.Any();
        public bool CanRedo => this._redoTransactionStack.Any();

        public string Undo()
        {
            // Checked before the open-transaction check, so an empty history is reported first.
            if (!this.CanUndo)
            {
                throw new InvalidOperationException("Cannot Undo: undo transactionStack is empty.");
            }

            ThrowOnInvalidTransactionStackState();

            try
            {
                return InternalUndo();
            }
            finally
            {
                // Raised in finally, so listeners also hear of a failed undo, by which time
                // InternalUndo has already cleared the history.
                OnUndoRedoStackChanged(EventArgs.Empty);
            }
        }

        public string Redo()
        {
            if (!this.CanRedo)
            {
                throw new InvalidOperationException("Cannot Redo: redo transactionStack is empty");
            }

            ThrowOnInvalidTransactionStackState();

            try
            {
                return InternalRedo();
            }
            finally
            {
                OnUndoRedoStackChanged(EventArgs.Empty);
            }
        }

        public IReadOnlyCollection<string> UndoAll()
        {
            // Returns an empty array, without raising the change event, when there is nothing to
            // undo.
            if (!_undoTransactionStack.Any())
            {
                return new string[0];
            }

            return BulkUndo(_undoTransactionStack.Count);
        }

        public IReadOnlyCollection<string> BulkUndo(int amountOfUndos)
        {
            if (amountOfUndos < 1)
            {
                throw new ArgumentException("Cannot BulkUndo: please specify at least one undo operation count");
            }

            if (_undoTransactionStack.Count < amountOfUndos)
            {
                throw new ArgumentException($"Cannot BulkUndo: Less undo actions on transactionStack ({_undoTransactionStack.Count}) than requested ({amountOfUndos})");
            }

            ThrowOnInvalidTransactionStackState();

            // Descriptions are stored in the order the transactions were undone, most recent
            // first. The event is raised once after the loop, not per step, and also when a step
            // fails.
            var result = new string[amountOfUndos];
            try
            {
                for (var i = 0; i < amountOfUndos; i++)
                {
                    result[i] = InternalUndo();
                }
            }
            finally
            {
                OnUndoRedoStackChanged(EventArgs.Empty);
            }

            return result;
        }

        public IReadOnlyCollection<string> BulkRedo(int amountOfRedos)
        {
            if (amountOfRedos < 1)
            {
                throw new ArgumentException("Cannot BulkRedo: please specify at least one redo operation count");
            }

            if (_redoTransactionStack.Count < amountOfRedos)
            {
                throw new InvalidOperationException($"Cannot BulkRedo: Less redo actions on transactionStack ({_redoTransactionStack.Count}) than requested ({amountOfRedos})");
            }

            ThrowOnInvalidTransactionStackState();
            var result = new string[amountOfRedos];

            try
            {
                for (var i = 0; i < amountOfRedos; i++)
                {
                    result[i] = InternalRedo();
                }
            }
            finally
            {
                OnUndoRedoStackChanged(EventArgs.Empty);
            }

            return result;
        }

        public void Execute(IUndoableAction undoableAction)
        {
            // The innermost open transaction runs the action at once and records it.
            if (!this._transactionStack.Any())
            {
                throw new InvalidOperationException("Execution without transaction is not permitted!");
            }

            this._transactionStack.Peek().Execute(undoableAction);
        }

        public void Push(IUndoableAction undoableAction)
        {
            if (!this._transactionStack.Any())
            {
                throw new InvalidOperationException("Pushing without transaction is not permitted!");
            }

            // Records the action without running it; this suits actions that have already run,
            // such as those flushed by DeferredUndoService.
            this._transactionStack.Peek().AddUndoableAction(undoableAction);
        }

        public void CleanUp()
        {
            SafelyCleanUpTransactionStack(_undoTransactionStack);
            SafelyCleanUpTransactionStack(_redoTransactionStack);
            // Raised even when both stacks were already empty.
            OnUndoRedoStackChanged(EventArgs.Empty);
        }

        private void OnUndoRedoStackChanged(EventArgs e)
        {
            UndoRedoStackChanged?.Invoke(this, e);
        }

        private string InternalUndo()
        {
            try
            {
                // A failure anywhere here clears both histories through CleanUp before the
                // exception goes on.
                var transaction = _undoTransactionStack.Pop();
                transaction.Undo();
                _redoTransactionStack.Push(transaction);
                return transaction.Description;
            }
            catch
            {
                CleanUp();
                throw;
            }
        }

        private string InternalRedo()
        {
            try
            {
                var transaction = _redoTransactionStack.Pop();
                // Do sees the Undone state and redoes the actions; on success the transaction
                // returns to the undo stack.
                transaction.Do();
                _undoTransactionStack.Push(transaction);
                return transaction.Description;
            }
            catch
            {
                CleanUp();
                throw;
            }
        }

        private void ThrowOnInvalidTransactionStackState()
        {
            // Any open transaction, at any depth, blocks undo and redo.
            if (_transactionStack.Count != 0)
            {
                throw new InvalidOperationException("Cannot perform undo redo operation while transaction is pending");
            }
        }

        private void ValidateAndRemoveFinishedTransaction(IUndoTransaction finishedTransaction)
        {
            // Rollback callback: the top transaction is popped first and must be the one that
            // finished, so rolling back an outer transaction before its inner ones throws.
            if (!ReferenceEquals(finishedTransaction, _transactionStack.Pop()))
            {
                throw new Exception("Invalid transaction finished, nested transactions must finish first");
            }
        }

        private void HandleCommitedTransaction(UndoTransaction undoTransaction)
        {
            if (!ReferenceEquals(undoTransaction, _transactionStack.Peek()))
            {
                // A refused commit leaves the transaction open, to be committed once the inner
                // ones have finished.
                undoTransaction.State = TransactionState.Open;
                throw new InvalidOperationException("Invalid transaction finished, nested transactions must finish first!");
            }

            var transaction = _transactionStack.Pop();

            if (transaction.IsEmpty)
            {
                throw new InvalidOperationException("Cannot commit transaction because it is empty!");
            }

            // A commit inside an open transaction joins it as one action, so that it is undone,
            // redone, rolled back and disposed with it; only the outermost commit is history.
            if (_transactionStack.Any())
            {
                _transactionStack.Peek().AddUndoableAction(transaction);
                return;
            }

            // Commit set the state to Completed before this callback ran, so Do does nothing here,
            // and the actions, already run through Execute, are not run twice.
            transaction.Do();
            _undoTransactionStack.Push(transaction);
            // A new history entry ends the redo branch, so its transactions are disposed and
            // dropped.
            SafelyCleanUpTransactionStack(_redoTransactionStack);
            OnUndoRedoStackChanged(EventArgs.Empty);
        }

        private static void SafelyCleanUpTransactionStack(Stack<UndoTransaction> transactionStack)
        {
            try
            {
                // Each transaction is disposed on its own, so one failure does not stop the rest,
                // and the finally empties the stack even if the loop itself throws.
                foreach (var undoTransaction in transactionStack)
                {
                    try
                    {
                        undoTransaction.Dispose();
                    }
                    catch (Exception)
                    {
                        // ignore up to next transactionStack
                    }
                }
            }
            finally
            {
                transactionStack.Clear();
            }
        }
    }
}
