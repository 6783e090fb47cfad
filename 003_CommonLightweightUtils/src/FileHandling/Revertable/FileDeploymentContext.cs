/*
 * Describes one file to deploy: its directory, its name and a caller-defined context item. Only
 * SourcePath can change, and FullFilePathAndName is recomputed on every read.
 */
namespace CommonLightweightUtils.FileHandling.Revertable
{
    public class FileDeploymentContext<TContext>
    {
        public FileDeploymentContext(string sourcePath, string fileName, TContext contextItem)
        {
            SourcePath = sourcePath;
            FileName = fileName;
            ContextItem = contextItem;
        }

        public string SourcePath { get; set; }
        public string FileName { get; }
        public TContext ContextItem { get; }
        /// <summary>
        /// Path.Combine returns FileName alone when it is rooted; for example, "C:\in" and
        /// "D:\a.xml" give "D:\a.xml".
        /// </summary>
        public string FullFilePathAndName => System.IO.Path.Combine(SourcePath, FileName);
    }
}
