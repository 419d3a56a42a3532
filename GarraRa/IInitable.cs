/*
 * Contract for objects that offer one parameterless Init call with no result.
 */
namespace GarraRa
	{
	public interface IInitable
		{
		void Init();
		}
	}
