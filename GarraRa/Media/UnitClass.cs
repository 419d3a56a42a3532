/*
 * Categories of measurement units, numbered from None at zero to RotationSpeed at nine.
 */
namespace GarraRa.Media
	{
	public enum UnitClass
		{
		None = 0,

		Dimension = 1,

		Rotation = 2,

		Factor = 3,

		Time = 4,
		
		Frequency = 5,

		Brightness = 6,

		Quantity = 7,

		Speed = 8,

		RotationSpeed = 9,
		}
	}
