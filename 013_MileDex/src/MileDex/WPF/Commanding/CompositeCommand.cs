using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace MileDex.WPF.Commanding
{
    /// <summary>
    /// One command over the commands registered with it: it can execute when all of them can,
    /// and executing it executes each of them. Registrations are announced.
    /// </summary>
    public class CompositeCommand : ICommand
    {
        private readonly ObservableCollection<ICommand> _registeredCommands = new ObservableCollection<ICommand>();

        public CompositeCommand()
        {
            RegisteredCommands = new ReadOnlyObservableCollection<ICommand>(_registeredCommands);
        }

        public event EventHandler CanExecuteChanged;

        public event EventHandler<NotifyCommandRegistrationChangedEventArgs> CommandRegistrationChanged;

        public ReadOnlyObservableCollection<ICommand> RegisteredCommands { get; }

        public void RegisterCommand(ICommand command)
        {
            if (command == null || command == this)
                throw new ArgumentException("A composite command cannot register null or itself.", nameof(command));
            if (_registeredCommands.Contains(command))
                throw new InvalidOperationException("The command is already registered.");

            _registeredCommands.Add(command);
            command.CanExecuteChanged += OnRegisteredCommandCanExecuteChanged;
            CommandRegistrationChanged?.Invoke(this, new NotifyCommandRegistrationChangedEventArgs(NotifyCommandRegistrationAction.Registered, command));
            OnRegisteredCommandCanExecuteChanged(this, EventArgs.Empty);
        }

        public void UnregisterCommand(ICommand command)
        {
            if (!_registeredCommands.Remove(command))
                return;

            command.CanExecuteChanged -= OnRegisteredCommandCanExecuteChanged;
            CommandRegistrationChanged?.Invoke(this, new NotifyCommandRegistrationChangedEventArgs(NotifyCommandRegistrationAction.Unregistered, command));
            OnRegisteredCommandCanExecuteChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// False while no command is registered.
        /// </summary>
        public bool CanExecute(object parameter) => _registeredCommands.Count > 0 && _registeredCommands.All(command => command.CanExecute(parameter));

        public void Execute(object parameter)
        {
            foreach (var command in _registeredCommands.ToList())
                command.Execute(parameter);
        }

        private void OnRegisteredCommandCanExecuteChanged(object sender, EventArgs e)
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
