/*
 * Lets a plugin report progress, optionally with a message, and add a ribbon button wired to a
 * command.
 */
namespace VevaInterfaces
{
    using System.Windows.Input;
    using System.Windows.Media;

    public interface IPluginHost
    {
        void ReportProgress(IPlugin plugin, string message = null);

        void AddRibbonButton(IPlugin plugin, string tabName, string groupName, string label, string toolTip, ImageSource imageSourceLarge, ICommand command);
    }
}
