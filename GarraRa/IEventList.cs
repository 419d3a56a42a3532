using System.Collections.Generic;

namespace GarraRa
	{
	/// <summary>
	/// A list that reports its changes through the Change event.
	/// </summary>
	public interface IEventList<T> : IList<T>
		where T : class
		{
		event ItemEventHandler<T> Change;

		bool Updating { get; }

		object SyncRoot { get; }
		}
	}
