/*
 * Wraps an undoable action whose creation is put off until first needed. The factory runs once,
 * through Lazy<T>, on the first access to UndoableAction, and every member then forwards to that
 * one instance.
 */
using System;
using System.Collections.Generic;
using UndoRedo.Contracts;

namespace UndoRedo.Core.Additional
{
    public class LazyUndoableAction : IUndoableAction, IDisposable
    {
        private readonly Lazy<IUndoableAction> _lazyActionInstance;

        public LazyUndoableAction(Func<IUndoableAction> lazyInitializationFunc)
        {
            this._lazyActionInstance = new Lazy<IUndoableAction>(lazyInitializationFunc);
        }

        public IUndoableAction UndoableAction => this._lazyActionInstance.Value;

        public string Description => this.UndoableAction.Description;

        public IEnumerable<IUndoAffectedElement> AffectedElements => this.UndoableAction.AffectedElements;

        public void Do() => this.UndoableAction.Do();

        public void Undo() => this.UndoableAction.Undo();

        public void Dispose()
        {
            // Reading UndoableAction here runs the factory if it has not run yet, and the using
            // block then disposes the action.
            using (this.UndoableAction)
            { }
        }
    }
}
