/*
 * Kinds of list notifications: item added, removed or changed, and the start or end of an update.
 */
namespace GarraRa
	{
	public enum ListEventType
		{
		ItemAdded,
		ItemRemoved,
		ItemChanged,
		BeginUpdate,
		EndUpdate,
		}
	}
