/*
 * Copies a raw image, a gzip-compressed image or a short block of zeros onto a physical disk on a
 * worker thread. The caller picks a source with SelectSource and a target with SelectTarget, then
 * calls Start. Run copies with SharpZipLib's StreamUtils.Copy and reports through ProgressChanged,
 * which also turns a Stop request into a halt. Status and progress fields are written by the
 * worker and read by the caller. On success the volume is ejected.
 */
using System;
using System.Threading;
using System.IO;
using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.GZip;
using ICSharpCode.SharpZipLib;

namespace GarraRa.StickMAker.Core
{
	public enum StreamCopierStatus
	{
		NotInitialized,
		Copying,
		CompletedSuccessfull,
		CompletedWithError,
		Canceled,
		SourceFailed,
		TargetFailed,
		NotEnoughSpaceToWrite
	}

	public class StreamCopier : IDisposable
	{
		private string m_sourceFileName;
		private System.IO.Stream m_targetStream;
		private Thread m_copyThread;
		private float m_progress;
		private long m_bytesProcessed;
		private StreamCopierStatus m_status;
		private bool m_requestCancel;
		private string m_errorMessage;
		private Int64 m_totalSizeBytes;
		private UInt64 m_targetSize; 

		private Win32Device m_targetDisk;
		private Win32Device m_targetDrive;

		public StreamCopier()
		{
			m_errorMessage = "";
			m_status = StreamCopierStatus.NotInitialized;
			m_progress = 0.0f;
			m_bytesProcessed = 0;
			m_totalSizeBytes = 0;
			m_targetSize = 0;

			m_sourceFileName = null;
			m_targetStream = null;
			m_copyThread = null;

			m_requestCancel = false;
		}
		/// <summary>
		/// Refuses a change while the worker is running. The ":erase" name needs no file; any other
		/// name only has to exist here, and its extension is checked later in Run.
		/// </summary>
		public bool SelectSource(string fileName)
		{
			if (m_copyThread != null && m_copyThread.ThreadState == ThreadState.Running)
				return false;

			m_sourceFileName = fileName;

			if (m_sourceFileName == ":erase")
				return true;
			
			System.IO.FileInfo fileInfo = new System.IO.FileInfo(m_sourceFileName);
			return fileInfo.Exists;
		}

		/// <summary>
		/// Opens the physical disk read/write for the data and the volume at the drive letter for
		/// locking, so the file system lets go of the disk before raw writes. The volume handle is
		/// kept for the eject after a successful copy. Returns false when the disk handle is
		/// invalid, because AsFileStream then gives null.
		/// </summary>
		public bool SelectTarget(DiskInfo diskInfo)
		{
			if (m_copyThread != null && m_copyThread.ThreadState == ThreadState.Running)
				return false;

			if (m_targetStream != null)
				m_targetStream.Dispose();
			if (m_targetDisk != null)
				m_targetDisk.Dispose();
			if (m_targetDrive != null)
				m_targetDrive.Dispose();

			m_targetDisk = new Win32Device(diskInfo.PhysicalDriveName, System.IO.FileAccess.ReadWrite);

			m_targetDrive = new Win32Device(@"\\.\" + diskInfo.DriveLetter, System.IO.FileAccess.Read);
			m_targetDrive.LockVolume();
			m_targetDrive.DismountVolume();

			m_targetStream = m_targetDisk.AsFileStream(System.IO.FileAccess.ReadWrite);
			m_targetSize = diskInfo.Size;

			if (m_targetStream == null)
				return false;
		
			return true;
		}

		public bool Ready
		{
			get { return (m_sourceFileName != null && m_targetStream != null); }
		}

		public string LastErrorMessage
		{
			get
			{ 
				if (m_errorMessage != null)
					return m_errorMessage;
				return "";
			}
		}

		/// <summary>
		/// Runs Run on a new thread named after the class. With a missing source or target it
		/// records SourceFailed or TargetFailed and returns false, checking the source first.
		/// </summary>
		public bool Start()
		{
			if (m_sourceFileName != null && m_targetStream != null)
			{
				m_requestCancel = false;
				m_copyThread = new System.Threading.Thread(new System.Threading.ThreadStart(Run));
				if (m_copyThread != null)
				{
					m_copyThread.Name = GetType().Name;
					m_copyThread.Start();

					return true;
				}

				System.Diagnostics.Debug.Assert(false, "Failed to start thread");
				ChangeStatus(StreamCopierStatus.Canceled, "Failed to start copy process in start");
			}
			else
			{
				if(m_sourceFileName == null)
					ChangeStatus(StreamCopierStatus.SourceFailed, "Source is mising in start");
				else 
					ChangeStatus(StreamCopierStatus.TargetFailed, "Target is missing in start");
			}

			return false;
		}

		/// <summary>
		/// The flag is only read inside ProgressChanged and after the copy, so Join waits until the
		/// copy loop next reports progress or ends.
		/// </summary>
		public void Stop()
		{
			if (m_copyThread != null)
			{
				m_requestCancel = true;

				if (m_copyThread.IsAlive)
					m_copyThread.Join();

				m_copyThread = null;
			}
		}

		public StreamCopierStatus Status
		{
			get 
			{
				return m_status;
			}
		}

		private void ChangeStatus(StreamCopierStatus newState)
		{
			m_status = newState;
		}
		private void ChangeStatus(StreamCopierStatus newState, string errorMessage)
		{
			m_status = newState;
			m_errorMessage = errorMessage;
		}

		public float Progress
		{
			get { return m_progress; }
		}

		public long BytesProcessed
		{
			get { return m_bytesProcessed; }
		}

		public Int64 SourceLength
		{
			get { return m_totalSizeBytes; }
		}

		/// <summary>
		/// Called by StreamUtils.Copy on the worker thread, at the one-second interval set in Run;
		/// clearing ContinueRunning makes Copy stop early.
		/// </summary>
		public void ProgressChanged(object sender, ProgressEventArgs e )
		{
			m_progress = e.PercentComplete;
			m_bytesProcessed = e.Processed;

			if (m_requestCancel)
			{
				System.Console.WriteLine("ProgressChanged cancel operation");
				e.ContinueRunning = false;
			}
		}
		
		/// <summary>
		/// Returns the stream to copy and sets its length. For ":erase" this is 1024 zero bytes.
		/// For ".imgz" the file is decompressed once only to count its bytes, then reopened because
		/// that pass consumes the stream. For ".img" the file length is used. Any other extension
		/// returns null, which Run treats as SourceFailed. The extension comparison is
		/// case-sensitive.
		/// </summary>
		private Stream OpenSourceStream(string fileName, ref Int64 outTotalFileSize)
		{
			System.IO.Stream sourceStream = null;

			if (fileName == ":erase")
			{
				outTotalFileSize = 1024;
				byte[] zeroData = new byte[outTotalFileSize];
				for (int i = 0; i < zeroData.Length; ++i)
				{
					zeroData[i] = 0;
				}
				sourceStream = new System.IO.MemoryStream(zeroData, false);
				return sourceStream;
			}

			System.IO.FileInfo fileInfo = new System.IO.FileInfo(fileName);
			if(fileInfo.Extension == ".imgz")
			{
				// Calculate the size of decompressed file
				using(GZipInputStream gzi = new GZipInputStream(File.OpenRead(fileName)))
				{
					outTotalFileSize = 0;
					int numRead = 0;
					byte[] buffer = new byte[1048576];
					do
					{
						numRead = gzi.Read(buffer, 0, buffer.Length);

						if(numRead > 0)
							outTotalFileSize += numRead;

						System.Console.WriteLine("Totalsize: " + outTotalFileSize.ToString());
					} while (numRead > 0);
				}

				sourceStream = new GZipInputStream(File.OpenRead(fileName));
			}
			else if(fileInfo.Extension == ".img")
			{
				sourceStream = File.OpenRead(fileName);
				outTotalFileSize = sourceStream.Length;
			}
			else
			{
				outTotalFileSize = 0;
			}

			return sourceStream;
		}

		private void Run()
		{
			ChangeStatus(StreamCopierStatus.Copying);

			if (m_targetStream == null)
			{
				ChangeStatus(StreamCopierStatus.TargetFailed);
				return;
			}

			System.IO.Stream dataStream = null;
			try
			{
				// m_totalSizeBytes is passed by ref, so SourceLength reflects the opened source while
				// copying.
				dataStream = OpenSourceStream(m_sourceFileName, ref m_totalSizeBytes);
				if (dataStream == null)
				{
					ChangeStatus(StreamCopierStatus.SourceFailed);
					return;
				}

				// 4096*1024 = 4,194,304 bytes per chunk.
				byte[] buffer = new byte[4096*1024];
				StreamUtils.Copy(dataStream, m_targetStream, buffer, new ProgressHandler(ProgressChanged), TimeSpan.FromSeconds(1), this, "CopyProgress", m_totalSizeBytes);

				// A cancel requested after the last progress report still ends as Canceled, and
				// the drive is then not ejected.
				if (m_requestCancel == true )
				{
					ChangeStatus(StreamCopierStatus.Canceled);
				}
				else
				{
					ChangeStatus(StreamCopierStatus.CompletedSuccessfull);
					//Eject drive and allow removal
					m_targetDrive.SaveEjectVolume();
				}
			}
			catch (InvalidDataException error)
			{
				ChangeStatus(StreamCopierStatus.CompletedWithError, "InvalidDataException:" + error.Message);
			}
			catch (SharpZipBaseException error)
			{
				ChangeStatus(StreamCopierStatus.CompletedWithError, "SharpZipBaseException:" + error.Message);
			}
			catch (Exception error)
			{
				ChangeStatus(StreamCopierStatus.CompletedWithError, "Exception:" + error.Message);
			}
			finally
			{
				if (dataStream != null)
					dataStream.Dispose();
			}
		}

		//////////
		#region IDisposable Members

		public void Dispose()
		{
			// Stop comes first so the worker is finished before the stream and handles it writes
			// through are closed.
			Stop();

			if (m_targetStream != null)
			{
				m_targetStream.Dispose();
				m_targetStream = null;
			}
			if (m_targetDisk != null)
			{
				m_targetDisk.Dispose();
				m_targetDisk = null;
			}
			if (m_targetDrive != null)
			{
				m_targetDrive.Dispose();
				m_targetDrive = null;
			}
			if (m_sourceFileName != null)
			{
				m_sourceFileName = null;
			}
			if (m_copyThread != null)
			{
				m_copyThread = null;
			}
		}

		#endregion
		//////////
	}
}
