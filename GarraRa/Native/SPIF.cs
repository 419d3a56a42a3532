/*
 * SystemParametersInfo update flags; SPIF_SENDWININICHANGE shares the value 2 with
 * SPIF_SENDCHANGE.
 */
namespace GarraRa.Native
	{
	[System.Flags]
	public enum SPIF : int
		{
		None = 0,

		SPIF_UPDATEINIFILE = 0x00000001,

		SPIF_SENDCHANGE = 0x00000002,

		SPIF_SENDWININICHANGE = 0x00000002
		}
	}
