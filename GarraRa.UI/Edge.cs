/*
 * Combinable flags for rectangle sides, one bit each, with no None or All member.
 */
namespace GarraRa.UI
{
    using System;

    [Flags]
	public enum Edge
	{
		Left = 0x01,

		Right = 0x02,

		Top = 0x04,

		Bottom = 0x08
	}
}
