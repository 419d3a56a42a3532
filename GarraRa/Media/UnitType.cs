/*
 * Concrete measurement units with fixed numbers, grouped in regions named after the UnitClass
 * categories. Quantity stands outside any region. Values run consecutively from None at zero to
 * RotationsPerMinute at sixteen.
 */
namespace GarraRa.Media
	{
	public enum UnitType
		{
		None = 0,

		#region Dimension
		Meter = 1,
		Centimeter = 2,
		Millimeter = 3,
		Inch = 4,
		Foot = 5,
		#endregion

		#region Rotation
		Radiant = 6,
		Degree = 7,
		#endregion

		#region Factor
		Factor = 8,
		Percent = 9,
		#endregion

		#region Time
		Second = 10,
		Minute = 11,
		#endregion

		#region Frequency
		Hertz = 12,
		#endregion

		#region Brightness
		Lumen = 13,
		#endregion

		Quantity = 14,

		#region Speed
		MeterPerSecond = 15,
		#endregion

		#region RotationSpeed
		RotationsPerMinute = 16,
		#endregion
		}
	}
