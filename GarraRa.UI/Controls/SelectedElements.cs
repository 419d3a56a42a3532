using System.Collections;
using GarraRa.Props;

namespace GarraRa.UI.Controls
{
	/// <summary> The elements selected in an <see cref="IElementSelector" />, as a <see cref="SlaveContextMenu" /> sees them. </summary>
	public class SelectedElements
	{
		IElementSelector m_selector;

		public SelectedElements(IElementSelector selector)
		{
			m_selector = selector;
		}

		/// <summary> Gets the element types of the selection: bit i is set when a selected element has the ElementTypeID i. </summary>
		public BitArray SelectedTypes
		{
			get
			{
				BitArray types = new BitArray(0);
				foreach (IElement element in m_selector.GetSelectedElements())
				{
					int id = element.Properties.ElementTypeID;
					if (id < 0)
						continue;
					if (id >= types.Length)
						types.Length = id + 1;
					types[id] = true;
				}
				return types;
			}
		}
	}
}
