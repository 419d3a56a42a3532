/*
 * Categories for log lines, each tagged with display text; None carries null.
 */
namespace GarraRa.IO
	{
	public enum LogType
		{
		[MyDescription(null)]
		None = 0,
		[MyDescription("---")]
		Divider = 1,
		[MyDescription("Warning")]
		Warning = 2,
		[MyDescription("Error")]
		Error = 3,
		}
	}
