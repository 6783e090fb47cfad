using System.Collections.ObjectModel;
using System.Windows.Input;

namespace MileDex.WPF.Commanding
{
    /// <summary>
    /// A command that lists why it can or cannot execute.
    /// </summary>
    public interface IReasonProvidableCommand : ICommand
    {
        ObservableCollection<CanExecuteInfo> CanExecuteInfos { get; }
    }
}
