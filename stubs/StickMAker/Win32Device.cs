/*
 * Stand-in for Win32Device under Mono, compiled in place of 003's Win32Device.cs off Windows: Windows'
 * device calls cannot be had here. It opens the named path (a block device, a loop device or an image
 * file) as a FileStream, opens nothing for a volume name (\\.\X:), and answers lock, dismount and eject
 * as a device that allows them whenever it is open.
 */
using System;
using System.IO;

namespace GarraRa.StickMAker.Core
{
	public class Win32Device : IDisposable
	{
		private FileStream m_stream;

		/// <summary>
		/// A path that cannot be opened leaves the device closed, as an invalid handle does.
		/// </summary>
		public Win32Device(string name, FileAccess fileAccess)
		{
			if (name != null && !name.StartsWith(@"\\.\"))
			{
				try
				{
					m_stream = new FileStream(name, FileMode.Open, fileAccess, FileShare.None, 512);
				}
				catch (Exception)
				{
					m_stream = null;
				}
			}
		}

		public FileStream AsFileStream(FileAccess fileAccess)
		{
			return m_stream;
		}

		public void Dispose()
		{
			if (m_stream != null)
				m_stream.Dispose();
		}

		public bool SaveEjectVolume()
		{
			return m_stream != null;
		}

		public bool DismountVolume()
		{
			return m_stream != null;
		}

		public bool LockVolume()
		{
			return m_stream != null;
		}
	}
}
