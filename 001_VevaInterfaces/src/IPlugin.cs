/*
 * Plugin contract with a settable host, descriptive strings, a UserControl for its UI, and
 * Initialize and Dispose methods.
 */
namespace VevaInterfaces
{
    using System.Windows.Controls;

    public interface IPlugin
    {
        IPluginHost Host { get; set; }

        string Name { get; }

        string Description { get; }

        string Author { get; }

        string Version { get; }

        UserControl MainInterface { get; }

        void Initialize();

        void Dispose();
    }
}
