/*
 * Wraps caller-supplied delegates as a WPF ICommand for undo or redo. Execute runs the action
 * delegate under a wait cursor, and CanExecute defers to the predicate. ActionStack turns the
 * delegate's list of names into NamedCommands, each of which calls BulkExecute with a count. After
 * the stack changes, the owner must call RaiseCommandChanged, which raises CanExecuteChanged on
 * the captured synchronization context and signals that ActionStack has changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UndoRedo.Contracts;

namespace UndoRedo.App.Commands
{
    public class UndoRedoCommand : System.Windows.Input.ICommand, System.ComponentModel.INotifyPropertyChanged
    {
        private readonly Action<object> _executeAction;
        private readonly Func<object, bool> _canExecuteMethod;
        private readonly Func<IReadOnlyCollection<string>> _getActionStackFunc;
        private readonly Func<int, IReadOnlyCollection<string>> _bulkExecuteFunc;
        private readonly System.Threading.SynchronizationContext _synchronizationContext;

        public UndoRedoCommand(Action<object> executeAction, Func<object, bool> canExecuteMethod,
            Func<IReadOnlyCollection<string>> getActionStackFunc, Func<int, IReadOnlyCollection<string>> bulkExecuteFunc)
        {
            _executeAction = executeAction;
            _canExecuteMethod = canExecuteMethod;
            _getActionStackFunc = getActionStackFunc;
            _bulkExecuteFunc = bulkExecuteFunc;
            // Captures the constructing thread's context so later CanExecuteChanged raises can be
            // marshalled back to it; this is null when the command is built on a thread that has
            // no context.
            _synchronizationContext = System.Threading.SynchronizationContext.Current;
        }

        public bool CanExecute(object parameter)
        {
            return _canExecuteMethod(parameter);
        }

        public void Execute(object parameter)
        {
            // The using block disposes the cursor override when it exits, so the cursor is
            // restored even if the action throws.
            using (new MileDex.OverrideCursor(System.Windows.Input.Cursors.Wait))
            {
                _executeAction(parameter);
            }
        }

        public event EventHandler CanExecuteChanged;

        private void ExecuteOnSyncContext(EventHandler handler)
        {
            // If there are no subscribers, there is nothing to raise.
            if (handler == null) return;

            // When called from a different thread, the event is posted asynchronously to the
            // captured context; on the same thread, or with no captured context, handlers run
            // synchronously before this returns.
            if (_synchronizationContext != null && _synchronizationContext != System.Threading.SynchronizationContext.Current)
            {
                _synchronizationContext.Post(o => handler(this, EventArgs.Empty), null);
            }
            else
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Returns a read-only list of the names of all the actions in the action stack
        /// </summary>
        public IReadOnlyCollection<NamedCommand> ActionStack
        {
            get
            {
                var actionNames = _getActionStackFunc();
                // A null list of names gives a null ActionStack rather than an empty one.
                if (actionNames == null)
                    return null;

                // Index i is zero-based, so entry i runs i + 1 actions and ignores the command
                // parameter. For example, choosing the third name (i = 2) calls BulkExecute(3).
                // The list is rebuilt on every get.
                return actionNames.Select((a, i) => new NamedCommand(a, _ => BulkExecute(i + 1))).ToList();
            }
        }

        public void RaiseCommandChanged()
        {
            ExecuteOnSyncContext(CanExecuteChanged);
            // Unlike CanExecuteChanged, this is raised on the calling thread, so bindings re-read
            // ActionStack and get freshly built entries.
            OnPropertyChanged("ActionStack");
        }

        /// <summary>
        /// Executes the undo/redo command which each affects one or more UndoAffectedElement. 
        /// </summary>
        /// <param name="amount">Each action in the ActionStack starting with index 0 until amount are Executed</param>
        /// <returns>Returns the names of the actions that were executed</returns>
        public IReadOnlyCollection<string> BulkExecute(int amount)
        {
            return _bulkExecuteFunc(amount);
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
    }
}
