/*
 * Carries one disk's details, filled in by DiskLocator from WMI and read by DeviceFactory and
 * StreamCopier: the physical device path opened for raw writing, a drive letter used to lock its
 * volume, size and capability flags. The flags start false and the size starts at zero, so a disk
 * whose flags are never set never passes the removable filter.
 */
using System;
using System.Collections.Generic;

namespace GarraRa.StickMAker.Core
{
	public class DiskInfo
	{
		private string m_driveLetter;
		private string m_caption;
		private string m_physicalDriveName;
		private UInt64 m_size;
		private bool m_removable;
		private bool m_writable;
		private bool m_randomAccess;
		private string m_interfaceType;

		public DiskInfo()
		{
			m_size = 0;
			m_removable = false;
			m_writable = false;
			m_randomAccess = false;
		}

		/// <summary>
		/// Yields for example "Caption (E:)"; with no drive letter the parentheses are empty.
		/// </summary>
		public override string ToString()
		{
			return m_caption + " (" + m_driveLetter + ")";
		}

		public string DriveLetter
		{
			get { return m_driveLetter; }
			set { m_driveLetter = value; }
		}
		public string Caption
		{
			get { return m_caption; }
			set { m_caption = value; }
		}

		public string PhysicalDriveName
		{
			get { return m_physicalDriveName;}
			set { m_physicalDriveName = value; }
		}
		public UInt64 Size
		{
			get { return m_size; }
			set{m_size = value;}
		}

		public bool Removable
		{
			get { return m_removable; }
			set { m_removable = value; }
		}
		public bool Writable
		{
			get { return m_writable; }
			set { m_writable = value; }
		}
		public bool RandomAccess
		{
			get { return m_randomAccess; }
			set { m_randomAccess = value; }
		}
		public string InterfaceType
		{
			get { return m_interfaceType; }
			set { m_interfaceType = value; }
		}
	}

	public class DiskInfoList : List<DiskInfo>
	{
	}
}
