/*
 * Event data for a command registration change, pairing the NotifyCommandRegistrationAction that
 * occurred with the ICommand it concerns; both are fixed at construction.
 */
using System;
using System.Windows.Input;

namespace MileDex.WPF.Commanding
{
    public class NotifyCommandRegistrationChangedEventArgs : EventArgs
    {
        #region Constructors

        public NotifyCommandRegistrationChangedEventArgs(NotifyCommandRegistrationAction action, ICommand command)
        {
            Action = action;
            Command = command;
        }

        #endregion

        #region Properties

        public NotifyCommandRegistrationAction Action { get; }

        public ICommand Command { get; }

        #endregion
    }
}
