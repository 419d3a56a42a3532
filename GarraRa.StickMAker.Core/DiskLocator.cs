/*
 * Builds the list of physical disks from WMI. Each Win32_DiskDrive gives its device path,
 * interface, caption, size and capability flags. The logical disks on its partitions give a drive
 * letter and can override the removable flag.
 */
using System;
using System.Management;

namespace GarraRa.StickMAker.Core
{
	public class DiskLocator
	{
		public DiskLocator()
		{
		}

		public DiskInfoList GetDiskList() 
		{
			DiskInfoList diskInfoList = new DiskInfoList();
			using(ManagementClass diskClassInstance = new ManagementClass("Win32_DiskDrive"))
			{
				using(ManagementObjectCollection diskInstances = diskClassInstance.GetInstances())
				{
					foreach (ManagementObject disk in diskInstances)
					{
						DiskInfo diskInfo = new DiskInfo();
						try
						{
							diskInfo.PhysicalDriveName = disk["DeviceId"].ToString();
							diskInfo.InterfaceType = disk["InterfaceType"].ToString();
							diskInfo.Caption = disk["Caption"].ToString();
							// Any missing property or failed cast throws, and the catch below
							// drops that disk silently.
							diskInfo.Size = (ulong)disk["Size"];

							// The code maps capability 3 to RandomAccess, 4 to Writable and 7 to
							// Removable; other values are ignored.
							ushort[] capabilities = (ushort[])disk["Capabilities"];
							foreach (ushort capability in capabilities)
							{
								switch (capability)
								{
									case 3:
										diskInfo.RandomAccess = true;
										break;
									case 4:
										diskInfo.Writable = true;
										break;
									case 7:
										diskInfo.Removable = true;
										break;
								}
							}

							foreach (ManagementObject partition in disk.GetRelated("Win32_DiskPartition"))
							{
								foreach (ManagementBaseObject logicalDisk in partition.GetRelated("Win32_LogicalDisk"))
								{
									uint driveType = (uint)logicalDisk["DriveType"];
									string driveLetter = logicalDisk["Name"].ToString();
									// With several logical disks the last one wins, both for the
									// letter and for Removable: DriveType 3 clears it, 2 sets it,
									// and other types leave the capability result.
									if (driveLetter.Length > 1)
									{
										diskInfo.DriveLetter = driveLetter;
									}
									switch(driveType)
									{
										case 3:
											diskInfo.Removable = false;
											break;

										case 2:
											diskInfo.Removable = true;
											break;
									}
								}
							}	

							diskInfoList.Add(diskInfo);
						}
						catch(System.Exception)
						{
						}
					}
				}
			}

			return diskInfoList;
		}
	}
}
