/*
 * Maps case-insensitive keys to base directories, so file names can be written as "<key>\rest" and
 * expanded, or turned back into that form. GetFullFileName normalises separators, matches a
 * leading <key> and replaces it with the stored path before making the result absolute.
 * MakeItRelative goes the other way: it asks FileSystem.GetRelativePath about every stored path
 * and keeps the one with the lowest score.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace GarraRa.IO
{
    public class PathTranslator : IEnumerable<KeyValuePair<string, string>>
    {
        Dictionary<string, string> m_pathes = new Dictionary<string, string>();

        MatchEvaluator m_keyMatchEvaluator;

        public PathTranslator()
        {
            m_keyMatchEvaluator = new MatchEvaluator(KeyMatchEvaluator);
        }

        public void AddPath(string key, string path)
        {
            // Lowercasing here and at lookup makes keys case-insensitive; a repeated key replaces
            // the earlier path.
            m_pathes[key.ToLowerInvariant()] = path;
        }

        public bool GetFullFileName(string fileName, out string fullFileName)
        {
            // Both '/' and '\' become the platform separator before matching.
            fileName = fileName.Replace(Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar).Replace('\\', Path.DirectorySeparatorChar);

            // The key is matched lazily, so it ends at the first '>'. Example: "<Data>\img\a.png"
            // gives key "data" and path "\img\a.png", which is appended directly to the stored
            // directory.
            const string p = @"^\<(?<key>.+?)\>(?<path>.*$)";
            Match match = Regex.Match(fileName, p);

            if (match.Success)
            {
                string k = match.Groups["key"].Value.ToLowerInvariant();

                string path;
                if (m_pathes.TryGetValue(k, out path))
                {
                    fullFileName = path + match.Groups["path"].Value;
                    fullFileName = Path.GetFullPath(fullFileName);

                    return true;
                }
            }

            // With no match or an unknown key, the separator-normalised name comes back and the
            // result is false.
            fullFileName = fileName;
            return false;
        }

        public string GetFullFileName(string fileName)
        {
            string fullFileName;
            this.GetFullFileName(fileName, out fullFileName);

            return fullFileName;
        }

        public string MakeItRelative(string filename, bool goUpAllowed)
        {
            int bestScore = Int32.MaxValue;
            string bestRelFile = filename;

            foreach (KeyValuePair<string, string> kvp in m_pathes)
            {
                string relFile;
                int score;

                if (FileSystem.GetRelativePath(kvp.Value, filename, goUpAllowed, out relFile, out score))
                {
                    // Only a strictly lower score wins, so on a tie the key met first in the
                    // dictionary's order is kept. The result always uses '\' after the key.
                    if (score < bestScore)
                    {
                        bestRelFile = String.Format("<{0}>\\{1}", kvp.Key, relFile);
                        bestScore = score;
                    }
                }
            }

            return bestRelFile;
        }

        string KeyMatchEvaluator(Match match)
        {
            string k = match.Groups["key"].Value.ToLowerInvariant();

            string path;
            if (m_pathes.TryGetValue(k, out path))
                return path;

            return match.Value;
        }

        #region IEnumerable<KeyValuePair<string,string>> Members

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
        {
            return m_pathes.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        #endregion
    }
}
