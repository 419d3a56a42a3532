/*
 * File-system element for a file that exposes the FileInfo it was built from.
 */
using System.IO;
using GarraRa.Props;

namespace GarraRa.IO
	{
	public class FileElement : FileSystemElement
		{
		FileInfo m_fileInfo;

		public FileElement(int elementTypeID, FileInfo fileInfo)
			: base(elementTypeID, fileInfo)
			{
			m_fileInfo = fileInfo;
			}

		public FileInfo FileInfo
			{
			get
				{
				return m_fileInfo;
				}
			}
		}
	}
