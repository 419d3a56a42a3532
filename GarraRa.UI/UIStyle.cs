/*
 * Default is an alias equal to BlackOrange, value 0, so Gray is 1 and Custom is 2.
 */
namespace GarraRa.UI
{
	public enum UIStyle
	{
        BlackOrange,
		Default = BlackOrange,

        Gray,
        
        Custom
    }
}
