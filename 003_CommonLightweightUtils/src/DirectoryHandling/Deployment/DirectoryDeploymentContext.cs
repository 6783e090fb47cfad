/*
 * Names a deployment target directory and carries a caller-defined context item alongside it.
 */
using System.IO;

namespace CommonLightweightUtils.DirectoryHandling.Deployment
{
    public class DirectoryDeploymentContext<TContext>
    {
        public DirectoryDeploymentContext(string parentDirectory, string directoryName, TContext contextItem)
        {
            ParentDirectory = parentDirectory;
            DirectoryName = directoryName;
            ContextItem = contextItem;
        }
        
        public string ParentDirectory { get; set; }

        /// <summary>
        /// should be immutabel!
        /// </summary>
        public string DirectoryName { get; }

        /// <summary>
        /// Computed on each read, so changing ParentDirectory changes FullPath while DirectoryName
        /// stays fixed.
        /// </summary>
        public string FullPath => Path.Combine(ParentDirectory, DirectoryName);

        public TContext ContextItem { get; }
    }
}
