/*
 * Collects the actions of one transaction in a list and guards them with a state. While open it
 * takes actions; Commit marks it Completed, Rollback undoes the actions and marks it Failed, and
 * Undo and Redo move it between Completed and Undone. Commit and Rollback then call back into the
 * owner through the two delegates. Because it is also an action, a transaction committed inside
 * another is undone, redone and disposed as one step of the outer one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UndoRedo.Contracts;

namespace UndoRedo.Core.Engine
{
    internal class UndoTransaction : IUndoTransaction, IUndoableAction, IEquatable<UndoTransaction>
    {
        private readonly Action<UndoTransaction> _commitAction;
        private readonly Action<UndoTransaction> _rollbackAction;

        private readonly List<IUndoableAction> _items = new List<IUndoableAction>();

        internal UndoTransaction(string description, IEnumerable<IUndoAffectedElement> affectedElements, Action<UndoTransaction> commitAction, Action<UndoTransaction> rollbackAction)
        {
            this.Uid = Guid.NewGuid().ToString();

            this.Description = description;
            this.AffectedElements = affectedElements;
            this._commitAction = commitAction;
            this._rollbackAction = rollbackAction;
        }

        /// <inheritdoc />
        public bool IsCommited => this.State == TransactionState.Completed;

        public string Uid { get; }
        public string Description { get; }
        public IEnumerable<IUndoAffectedElement> AffectedElements { get; }
        /// <summary>
        /// Never set in the constructor, so a new transaction starts at default(TransactionState);
        /// Execute, AddUndoableAction and Commit accept only Open.
        /// </summary>
        public TransactionState State { get; internal set; }

        /// <inheritdoc />
        public bool IsEmpty => !this._items.Any();

        public void Execute(IUndoableAction undoableAction)
        {
            this.AssertState(TransactionState.Open);

            // Do runs before the action is recorded, so an action that throws is never added.
            undoableAction.Do();
            this._items.Add(undoableAction);
        }

        public void AddUndoableAction(IUndoableAction undoableAction)
        {
            this.AssertState(TransactionState.Open);

            this._items.Add(undoableAction);
        }

        private void AssertState(TransactionState expectedState)
        {
            if (this.State != expectedState)
            {
                throw new InvalidOperationException($"Expected state {expectedState}, but state is {this.State}");
            }
        }

        public void Commit()
        {
            this.AssertState(TransactionState.Open);
            // Set before the callback, so the owner sees a Completed transaction, and it resets
            // the state to Open if it refuses the commit.
            this.State = TransactionState.Completed;
            this._commitAction(this);
        }

        public void Rollback()
        {
            this.AssertState(TransactionState.Open);

            this.InternalRollback();
            this.State = TransactionState.Failed;
            this._rollbackAction(this);
        }

        internal void Undo()
        {
            this.AssertState(TransactionState.Completed);

            // Marked Undone before undoing; if an action's Undo throws, InternalRollback turns the
            // state into Failed.
            this.State = TransactionState.Undone;
            this.InternalRollback();
        }

        /// <summary>
        /// A transaction committed inside another one is one of its actions.
        /// </summary>
        void IUndoableAction.Undo() => this.Undo();

        internal void Redo()
        {
            this.AssertState(TransactionState.Undone);
            // E.g. three actions where the second Do throws: doneCount is 1, so only the first
            // action is undone again.
            var doneCount = 0;
            try
            {
                foreach (var undoableAction in this._items)
                {
                    undoableAction.Do();
                    doneCount++;
                }

                this.State = TransactionState.Completed;
            }
            catch
            {
                // Only the actions redone before the failing one are undone again.
                this.State = TransactionState.Failed;
                this.InternalRollback(doneCount);
                throw;
            }
        }

        public void Do()
        {
            // A Completed transaction stays as it is; any other state goes to Redo, which requires
            // Undone.
            if (this.State != TransactionState.Completed)
            {
                this.Redo();
            }
        }

        public void Dispose()
        {
            try
            {
                // Disposes in reverse order of adding; the finally marks the transaction Disposed
                // and empties it even when an item's Dispose throws.
                for (var i = this._items.Count - 1; i >= 0; i--)
                {
                    this._items[i].Dispose();
                }
            }
            finally
            {
                this.State = TransactionState.Disposed;
                this._items.Clear();
            }
        }

        private void InternalRollback(int doneCount = int.MaxValue)
        {
            // The default int.MaxValue, clamped by Math.Min, undoes every action; a smaller
            // doneCount undoes only the first doneCount actions, last first.
            try
            {
                // roll back from the end of what was done
                for (var i = Math.Min(doneCount, this._items.Count) - 1; i >= 0; i--)
                {
                    this._items[i].Undo();
                }
            }
            catch
            {
                this.State = TransactionState.Failed;
                throw;
            }
        }

        public bool Equals(UndoTransaction other)
        {
            if (ReferenceEquals(this, other))
                return true;

            if (other is null)
                return false;

            // Uid comes from a new GUID for each instance, so distinct instances never compare
            // equal.
            return this.GetType() == other.GetType() && string.Equals(this.Uid, other.Uid);
        }
    }
}
