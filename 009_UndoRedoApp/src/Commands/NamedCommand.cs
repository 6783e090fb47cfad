/*
 * Wraps a pair of delegates as a WPF ICommand with a fixed display name, and lets callers signal
 * that its availability has changed. The synchronization context current at construction is kept
 * so that RaiseCommandChanged can deliver CanExecuteChanged back on that context when called from
 * elsewhere, while PropertyChanged for CommandName is raised directly on the calling thread.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Windows.Input;

namespace UndoRedo.App.Commands
{
    public class NamedCommand : ICommand, INotifyPropertyChanged
    {
        private readonly Action<object> _executeAction;
        private readonly Func<object, bool> _canExecuteMethod;
        private readonly SynchronizationContext _synchronizationContext;

        /// <summary>
        /// With no predicate given, CanExecute returns true for any parameter.
        /// </summary>
        public NamedCommand(string commandName, Action<object> executeAction) : this(commandName, executeAction, _ => true)
        {
        }

        public NamedCommand(string commandName, Action<object> executeAction, Func<object, bool> canExecuteMethod)
        {
            CommandName = commandName;
            _executeAction = executeAction;
            _canExecuteMethod = canExecuteMethod;
            // Captured here, not at raise time; if it is null, ExecuteOnSyncContext calls handlers
            // inline.
            _synchronizationContext = SynchronizationContext.Current;
        }

        public string CommandName { get; }

        public event EventHandler CanExecuteChanged;
        public bool CanExecute(object parameter)
        {
            return _canExecuteMethod(parameter);
        }

        public void Execute(object parameter)
        {
            _executeAction(parameter);
        }


        public event PropertyChangedEventHandler PropertyChanged;


        private void ExecuteOnSyncContext(EventHandler handler)
        {
            if (handler == null)
            {
                return;
            }

            // Post is asynchronous, so when called from another thread the handler runs later on
            // the captured context, after RaiseCommandChanged has returned.
            if (_synchronizationContext != null && (_synchronizationContext != SynchronizationContext.Current))
            {
                _synchronizationContext.Post(o => handler(this, EventArgs.Empty), null);
            }
            else
            {
                handler(this, EventArgs.Empty);
            }
        }

        public void RaiseCommandChanged()
        {
            this.ExecuteOnSyncContext(CanExecuteChanged);
            this.OnPropertyChanged(nameof(CommandName));
        }



        protected virtual void OnPropertyChanged(string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
