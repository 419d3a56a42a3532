/*
 * Base of the file and directory elements: it holds the FileSystemInfo and sets the element title
 * to its name once, at construction. It also carries a thumbnail image that stays null until a
 * caller sets it.
 */
using System.IO;
using System.Drawing;
using GarraRa.Props;

namespace GarraRa.IO
	{
	public abstract class FileSystemElement : Element
		{
		public FileSystemElement(int elementTypeID, FileSystemInfo fileSystemInfo)
			: base(elementTypeID)
			{
			m_fileSystemInfo = fileSystemInfo;
			this.Properties.Title = FileName;
			}

		FileSystemInfo m_fileSystemInfo;

		Image m_thumb;

		public string FileName
			{
			get
				{
				return m_fileSystemInfo.Name;
				}
			}

		public string FullName
			{
			get
				{
				return m_fileSystemInfo.FullName;
				}
			}

		public Image Thumb
			{
			get
				{
				return m_thumb;
				}
			set
				{
				m_thumb = value;
				}
			}
		}
	}
