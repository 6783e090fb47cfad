/*
 * Attaches to a ribbon Button and, when its Command is a CompositeCommand, hands both to a
 * CompositeCommandCanExecuteReasonLogicProvider that fills the button's screen tip footer with
 * can-execute reasons; detaching disposes that provider.
 */
using ActiproSoftware.Windows.Controls.Ribbon.Controls;
using MileDex.WPF.Commanding;

namespace MileDex.WPF.Behaviors
{
    /// <summary>
    /// Adds reason information to buttons with provided command implementing the <see cref="IReasonProvidableCommand"/>
    /// </summary>
    public class CommandCanExecuteReasonButtonBehavior : AttachableForStyleBehavior<Button, CommandCanExecuteReasonButtonBehavior>
    {
        private CompositeCommandCanExecuteReasonLogicProvider _logic;

        protected override void OnAttached()
        {
            base.OnAttached();
            var compositeCommand = AssociatedObject.Command as CompositeCommand;
            // Any other command leaves _logic null, so detaching has nothing to dispose.
            if (compositeCommand == null)
            {
                return;
            }
            _logic = new CompositeCommandCanExecuteReasonLogicProvider(compositeCommand, AssociatedObject);
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            _logic?.Dispose();
        }
    } // class CommandCanExecuteReasonButtonBehavior
}
