/*
 * File-system element for a directory that keeps its DirectoryInfo for code within this assembly;
 * the base sets the title.
 */
using System.IO;
using GarraRa.Props;

namespace GarraRa.IO
	{
	public class DirectoryElement : FileSystemElement
		{
		System.IO.DirectoryInfo m_directoryInfo;

		public DirectoryElement(int elementTypeID, DirectoryInfo directoryInfo)
			: base(elementTypeID, directoryInfo)
			{
			m_directoryInfo = directoryInfo;
			}

		internal System.IO.DirectoryInfo DirectoryInfo
			{
			get
				{
				return m_directoryInfo;
				}
			}
		}
	}
