using System;

namespace MileDex.WPF.Commanding
{
    /// <summary>
    /// A command that runs an action and can always execute.
    /// </summary>
    public class DelegateCommand : DelegateCommandBase
    {
        private readonly Action _executeMethod;

        public DelegateCommand(Action executeMethod)
        {
            _executeMethod = executeMethod ?? throw new ArgumentNullException(nameof(executeMethod));
        }

        protected override void Execute(object parameter) => _executeMethod();

        protected override bool CanExecute(object parameter) => true;
    }
}
