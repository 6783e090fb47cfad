using System;
using System.Text.RegularExpressions;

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

            // Any case, so ".E4X" is an archive too.
            return path.EndsWith("." + PRJ_EXT_E4X, StringComparison.OrdinalIgnoreCase);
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
            // Only the extension itself counts, in any case, at the end of a path part.
            var e4x = Regex.Match(path, @"\." + PRJ_EXT_E4X + @"(?=$|[\\/])", RegexOptions.IgnoreCase);
            if (e4x.Success)
            {
                int offset = e4x.Index + e4x.Length;
                ProjectIsArchive = true;
                // Split right after the first match, e.g. "C:\p.e4x\img\a.png" gives "C:\p.e4x"
                // and "\img\a.png".
                PathToProject = path.Substring(0, offset);
                PathToResource = path.Substring(offset);
            }
        }



    }
}
