/*
 * Declares an empty class that holds no state and does no work.
 */
namespace GarraRa.StickMAker.Core
{
	public class DiskImageWriter
	{
		public DiskImageWriter()
		{
		}
	}
}
