using System.Resources;

namespace MileDex.Properties
{
    /// <summary>
    /// The assembly's resources; MileDex itself reads no text from them yet.
    /// </summary>
    public static class Resources
    {
        private static ResourceManager _resourceManager;

        public static ResourceManager ResourceManager
            => _resourceManager ?? (_resourceManager = new ResourceManager("MileDex.Properties.Resources", typeof(Resources).Assembly));
    }
}
