/*
 * Wraps a Windows device handle, opened exclusively and without buffering, and sends it control
 * codes for lock, unlock, dismount, media removal and eject. It can also expose the handle as a
 * FileStream. StreamCopier opens one for the physical disk and one for the volume. Every control
 * call returns false without touching the device when the handle is null or invalid.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;

namespace GarraRa.StickMAker.Core
{
	public class Win32Device : IDisposable
	{
		// Used Constant variables
		private const int FILE_FLAG_NO_BUFFERING = 0x20000000;
		private const int FILE_FLAG_SEQUENTIAL_SCAN = 0x08000000;


		// WINAPI definitions
		private const uint FSCTL_LOCK_VOLUME = 0x00090018; 
		private const uint FSCTL_UNLOCK_VOLUME = 0x0009001c;
		private const uint FSCTL_DISMOUNT_VOLUME = 0x00090020;	
		private const uint IOCTL_STORAGE_EJECT_MEDIA = 0x002d4808;
		private const uint IOCTL_STORAGE_MEDIA_REMOVAL = 0x002D4804;

		[DllImport("kernel32", SetLastError=true, CharSet=CharSet.Unicode)]
		static extern SafeFileHandle CreateFile(
			string fileName,
			int desiredAccess,
			FileShare shareMode,
			IntPtr securityAttrs,
			FileMode creationDisposition,
			int flagsAndAttributes,
			IntPtr templateFile);

		[DllImport("kernel32", SetLastError=true)]
		static extern int CloseHandle( 
			IntPtr	driveHandle);

		[DllImport("kernel32", SetLastError=true)]
		static extern bool DeviceIoControl(
			IntPtr	driveHandle, 
			uint	IoControlCode, 
			byte[]  lpInBuffer, 
			uint    inBufferSize, 
			byte[]  lpOutBuffer, 
			uint    outBufferSize, 
			ref uint    lpBytesReturned, 
			IntPtr  lpOverlapped);


		private SafeFileHandle m_deviceHandle;
		private bool m_disposeHandle;

		/// <summary>
		/// FileShare.None makes the open fail while another handle holds the device, which leaves
		/// an invalid handle that IsOpen reports. A null name leaves the handle null. With
		/// FILE_FLAG_NO_BUFFERING, Windows requires transfers aligned to the sector size.
		/// </summary>
		public Win32Device(string name, FileAccess fileAccess)
		{
			m_disposeHandle = true;
			m_deviceHandle = null;

			if (name != null)
			{
				int flags = FILE_FLAG_NO_BUFFERING;
				m_deviceHandle = CreateFile(name,(int)fileAccess,FileShare.None,IntPtr.Zero,FileMode.Open,flags,IntPtr.Zero);
			}
		}

		public FileStream AsFileStream(FileAccess fileAccess)
		{
			if (IsOpen == false)
				return null;

			// Bytes per sector
			int lengthOfFileDataBuffer = 512;
			return new FileStream(m_deviceHandle, fileAccess, lengthOfFileDataBuffer,false );
		}

		public void Dispose()
		{
			if (m_disposeHandle && m_deviceHandle != null)
			{
				m_deviceHandle.Close();
				m_deviceHandle.Dispose();
			}
		}

		public bool IsOpen
		{
			get { return (m_deviceHandle != null) && (!m_deviceHandle.IsInvalid);}
		}

		/// <summary>
		/// Sends a control code with no input or output buffer; the result is DeviceIoControl's
		/// success flag.
		/// </summary>
		private bool SimpleDeviceIoControl(uint controlCode)
		{
			if (IsOpen == false)
				return false;

			uint bytesReturned = 0;

			return DeviceIoControl(
				m_deviceHandle.DangerousGetHandle(),
				controlCode,
				null,
				0,
				null,
				0,
				ref bytesReturned,
				IntPtr.Zero);
		}

		/*
		 * Unmount the filesystem with an extra level of security
		 */
		public bool SaveEjectVolume()
		{
			// Each step runs only if the one before succeeded. Once locked, the volume is always
			// unlocked, and a failed unlock makes the result false. AllowMediaRemoval(true) sends
			// the byte 0.
			bool success = false;
			if (LockVolume())
			{
				if (DismountVolume())
				{
					if (AllowMediaRemoval(true))
					{
						if (EjectDrive())
						{
							success = true;
						}
					}
				}
				if (UnlockVolume() == false)
					success = false;
			}
		
			return success;
		}

		/*
		 * Unmount the filesystem with an extra level of security
		 */
		public bool SaveDismountVolume()
		{
			// The result is true only when lock, dismount and unlock all succeed.
			bool success = false;
			if (LockVolume())
			{
				if (DismountVolume())
					success = true;
				if (UnlockVolume() == false)
					success = false;
			}
			else
			{
				success = false;
			}
			return success;
		}

		/*
		 * Eject Media
		 */
		public bool EjectDrive()
		{
			return this.SimpleDeviceIoControl(IOCTL_STORAGE_EJECT_MEDIA);
		}	

		/*
		 * Dismounts a volume.
		 */
		public bool DismountVolume()
		{
			return this.SimpleDeviceIoControl(FSCTL_DISMOUNT_VOLUME);
		}	
	
		/*
		 * Prevents or allows media removal
		 */
		public bool AllowMediaRemoval(bool allowRemoval)
		{
			// The single input byte asks the device to prevent removal: 0 when allowRemoval is
			// true and 1 otherwise.
			byte[] inData = new byte[1];
			inData[0] = allowRemoval ? (byte)0 : (byte)1;

			if (IsOpen == false)
				return false;

			uint bytesReturned = 0;

			return DeviceIoControl(
				m_deviceHandle.DangerousGetHandle(),
				IOCTL_STORAGE_MEDIA_REMOVAL,
				inData,
				(uint)inData.Length,
				null,
				0,
				ref bytesReturned,
				IntPtr.Zero);
		}	

		public bool LockVolume()
		{
			return SimpleDeviceIoControl(FSCTL_LOCK_VOLUME);
		}	
		public bool UnlockVolume()
		{
			return SimpleDeviceIoControl(FSCTL_UNLOCK_VOLUME);
		}	
	}
}
