/*
 * One flag per rectangle corner; All is 0x0F, combining all four bits.
 */
namespace GarraRa.UI
{
    using System;

    [Flags]
	public enum Corner
	{
        None = 0x00,

		TopLeft = 0x01,

		TopRight = 0x02,

		BottomRight = 0x04,

		BottomLeft = 0x08,

		All = 0x0F
	}
}
