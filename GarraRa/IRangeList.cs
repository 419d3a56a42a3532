using System.Collections.Generic;

namespace GarraRa
	{
	/// <summary>
	/// A list that takes several items at once.
	/// </summary>
	public interface IRangeList<T> : IList<T>
		{
		void AddRange(IEnumerable<T> items);
		}
	}
