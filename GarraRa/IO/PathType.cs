/*
 * Names file locations; only OwnProgramFiles carries a MyInfo attribute, set to null.
 */
using GarraRa;

namespace GarraRa.IO
	{
	public enum PathType
		{
		[MyInfo(null)]
		OwnProgramFiles,

		CommonApplicationData,

		LocalApplicationData,

		MyDocuments,
		}
	}
