using System.IO;
using GarraRa.Props;

namespace GarraRa.IO
	{
	public class IxneRa : NorbeTra
		{
		System.IO.DirectoryInfo m_directoryInfo;

		public IxneRa(int elementTypeID, DirectoryInfo directoryInfo)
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
