/*
 * Resolves the base folders once, at construction, and stores them in an array indexed by PathType
 * values. GetPath returns one of them, with an optional subfolder appended, and can create the
 * folder on request. The program folder is the directory of the running process's main module. The
 * application-data folders get vendor\application appended, while Documents gets only the
 * application name.
 */
using System;
using System.IO;
using System.Diagnostics;

namespace GarraRa.IO
{
	public class PathManager
	{
		string[] m_pathes;

		public PathManager(string vendorName, string applicationName)
		{
			string corpApp = Path.Combine(vendorName, applicationName);
			// There is one slot per PathType value, and any slot not set below stays null.
			m_pathes = new string[Enum.GetValues(typeof(PathType)).Length];
			m_pathes[(int)PathType.OwnProgramFiles] = Path.GetDirectoryName(Process.GetCurrentProcess()
				.MainModule.FileName);
			m_pathes[(int)PathType.CommonApplicationData] = Path.Combine(Environment.GetFolderPath(
				Environment.SpecialFolder.CommonApplicationData), corpApp);
			m_pathes[(int)PathType.LocalApplicationData] = Path.Combine(Environment.GetFolderPath(
				Environment.SpecialFolder.LocalApplicationData), corpApp);
			m_pathes[(int)PathType.MyDocuments] = Path.Combine(Environment.GetFolderPath(
				Environment.SpecialFolder.Personal), applicationName);
		}

		public string GetPath(PathType pathType, string subFolderName)
		{
			return GetPath(pathType, subFolderName, false);
		}

		public string GetPath(PathType pathType, string subFolderName, bool createPath)
		{
			string path = m_pathes[(int)pathType];
			// A null or empty subFolderName returns the base folder itself.
			if (!string.IsNullOrEmpty(subFolderName)) {
				path = Path.Combine(path, subFolderName);
			}

			// Directory.CreateDirectory also creates missing parent folders, so a nested
			// subFolderName works in one call.
			if (createPath && !Directory.Exists(path)) {
				Directory.CreateDirectory(path);
			}
			return path;
		}
	}
}
