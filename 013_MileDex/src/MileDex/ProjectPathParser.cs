using System;

namespace MileDex
{
    public class ProjectPathParser
    {
        ///<summary>True if the project is stored as an archive (.E4X)</summary>
        public bool? ProjectIsArchive { get; private set; }

        ///<summary>Path to the actual project, possibly including an archive</summary>
        public string PathToProject { get; private set; }

        ///<summary>Path to Resource within an archive (if any)</summary>
        public string PathToResource { get; private set; }

        /// <summary>
        /// True if this is an .E4X file
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static bool IsPathToArchive(string path)
        {
            if (string.IsNullOrEmpty(path)) return false;

            // Case sensitive, so ".E4X" is not treated as an archive here.
            return path.EndsWith(".e4x");
        }

        public const string PRJ_EXT_E4X = "e4x";


        public void Parse(string path)
        {
            // Reset first so a path without a match leaves all three properties null, not the
            // previous result.
            ProjectIsArchive = null;
            PathToProject = null;
            PathToResource = null;

            if (string.IsNullOrEmpty(path)) return;

            //Check format - e4x - explicit bit for only supporting e4x (rather than doc, info etc!)
            int e4x = path.IndexOf(PRJ_EXT_E4X);
            if (e4x >= 0)
            {
                int offset = e4x + PRJ_EXT_E4X.Length;
                ProjectIsArchive = true;
                // Split right after the first match, e.g. "C:\p.e4x\img\a.png" gives "C:\p.e4x"
                // and "\img\a.png".
                PathToProject = path.Substring(0, offset);
                PathToResource = path.Substring(offset);
            }
        }



    }
}
