/*
 * Event data that carries one integer index, set once in the constructor and read-only afterwards.
 */
using System;

namespace GarraRa.UI.Controls
{
	public class IndexedEventArgs:EventArgs
	{
		public IndexedEventArgs (int index)
		{
			m_index = index;
		}
		
		int m_index;
		public int Index
		{
			get { return m_index; }
		}
	}
}
