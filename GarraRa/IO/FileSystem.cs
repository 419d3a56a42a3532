/*
 * Path helpers that compute a relative path from a base folder to a target, and that pick a file
 * name not yet in use by adding or raising a number in parentheses.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Text.RegularExpressions;

namespace GarraRa.IO
{
    public static class FileSystem
    {
        /// <summary>
        /// On success relPath holds the relative form, and relPathQuality scores it at two per step
        /// up and one per component down, so a lower score means a closer path; for example, on
        /// Windows the base C:\a\b and the path C:\a\c\d.txt share C: and a, which gives ..\c\d.txt
        /// with quality 2 + 2 = 4.
        /// </summary>
        public static bool GetRelativePath(string basePath, string path, bool goUpAllowed, out string relPath, out int relPathQuality)
        {
            basePath = basePath.Replace(Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar);
            path = path.Replace(Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar);

            relPath = path;
            relPathQuality = int.MaxValue;

            // A path with no root is already relative, so it is returned unchanged with true and
            // quality int.MaxValue.
            string drive = Path.GetPathRoot(path);
            if (String.IsNullOrEmpty(drive))
                return true;

            basePath = Path.GetFullPath(basePath);
            // Trailing separators are trimmed except on a bare root, so a final separator adds no
            // empty component to the base.
            if (basePath.Length > Path.GetPathRoot(basePath).Length)
                basePath = basePath.TrimEnd(Path.DirectorySeparatorChar);
            path = Path.GetFullPath(path);

            string[] baseItems = basePath.Split(Path.DirectorySeparatorChar);
            string[] pathItems = path.Split(Path.DirectorySeparatorChar);
            int minLength = Math.Min(baseItems.Length, pathItems.Length);

            int count;
            bool hasCommon = false;

            for (count = 0; count < minLength; count++)
            {
                if (!String.Equals(baseItems[count], pathItems[count], StringComparison.OrdinalIgnoreCase))
                    break;
                
                // Empty components, such as the one before a leading separator, do not count as
                // shared, so paths on different drives share nothing and fail.
                if (pathItems[count].Length > 0)
                    hasCommon = true;
            }
            if (!hasCommon)
                return false;
            // When going up is not allowed, the path must lie inside the base folder.
            if (!goUpAllowed && baseItems.Length > count)
                return false;

            relPathQuality = 0;
            StringBuilder sb = new StringBuilder();
            for (int c = count; c < baseItems.Length; c++)
            {
                sb.Append("..");
                sb.Append(Path.DirectorySeparatorChar);

                relPathQuality += 2;
            }
            for (int c = count; c < pathItems.Length; c++)
            {
                // Components after the first are separated, and a leading empty component gets a
                // separator so that it is kept.
                if (c > count || pathItems[c].Length == 0)
                    sb.Append(Path.DirectorySeparatorChar);
                sb.Append(pathItems[c]);

                relPathQuality += 1;
            }
            relPath = sb.ToString();
            return true;
        }

        public static string GetRelativePath(string basePath, string path, bool goUpAllowed)
        {
            string relPath;
            int relPathQuality;
            if (!GetRelativePath(basePath, path, goUpAllowed, out relPath, out relPathQuality))
                throw new Exception("Can not calcualte the relative path.");

            return relPath;
        }

        /// <summary>
        /// Returns the name unchanged if no file has it. The regex splits at the first dot and
        /// takes an optional (number) just before it as the starting index, so report(2).tar.gz
        /// gives name report, extension .tar.gz and index 2, and the next try is report(3).tar.gz;
        /// a name with no dot keeps no extension, so data becomes data(1).
        /// </summary>
        public static string FindUniqueFileName(string filename)
        {
            string dir = Path.GetDirectoryName(filename);
            int nr = 0;
            string name = Path.GetFileName(filename);
            string ext = "";
            Regex regIndex = new Regex(@"(\(([0-9]{1,10})\))?\.");
            Match m = regIndex.Match(name);
            if (m.Success)
            {
                int restPos = m.Index + m.Length;
                if (restPos < name.Length)
                    ext = "." + name.Substring(restPos, name.Length - restPos);

                name = name.Substring(0, m.Index);

                if (m.Groups[2].Success)
                    nr = int.Parse(m.Groups[2].Value);
            }
                    
            // Each pass raises the index by one until no file exists under the generated name in
            // the original folder.
            while(File.Exists(filename))
            {
                nr++;
                filename = Path.Combine(dir, name + "(" + nr + ")" + ext);
            }

            return filename;
        }
    }
}
