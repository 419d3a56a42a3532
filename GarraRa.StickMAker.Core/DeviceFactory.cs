/*
 * Provides static helpers: one filters DiskLocator's list down to disks flagged removable,
 * writable and random-access, and the other opens a disk's physical device for writing.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using Microsoft.Win32.SafeHandles;
using System.Security;

namespace GarraRa.StickMAker.Core
{
	[SuppressUnmanagedCodeSecurity()]
	public class DeviceFactory
	{
		// Used Constant variables
		private const int FILE_FLAG_NO_BUFFERING = 0x20000000;
		private const int FILE_FLAG_SEQUENTIAL_SCAN = 0x08000000;

		[DllImport("kernel32", SetLastError=true, CharSet=CharSet.Unicode)]
		static extern SafeFileHandle CreateFile(
			string fileName,
			int desiredAccess,
			FileShare shareMode,
			IntPtr securityAttrs,
			FileMode creationDisposition,
			int flagsAndAttributes,
			IntPtr templateFile);

		/// <summary>
		/// Returns null when diskInfo is null or the lock on the physical drive handle fails;
		/// otherwise it returns a write-only stream over that handle.
		/// </summary>
		public static Stream WriteableDevice(DiskInfo diskInfo)
		{
			if (diskInfo == null)
				return null;

			Win32Device winDevice = new Win32Device(diskInfo.PhysicalDriveName, FileAccess.ReadWrite);
			if (winDevice.LockVolume() == false)
			{
				winDevice.Dispose();
				return null;
			}

			return winDevice.AsFileStream(FileAccess.Write);
		}

		public static DiskInfoList RemovableDisks()
		{
			DiskInfoList removableList = new DiskInfoList();
			DiskLocator locator = new DiskLocator();
			DiskInfoList diskList = locator.GetDiskList();
			foreach (DiskInfo diskInfo in diskList)
			{
				// All three flags must be set; a disk missing any one of them is left out.
				if (diskInfo.Removable && diskInfo.Writable && diskInfo.RandomAccess)
				{
					removableList.Add(diskInfo);
				}
			}

			return removableList;
		}
	}
}
