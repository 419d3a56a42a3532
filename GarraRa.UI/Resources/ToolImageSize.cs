/*
 * Members _16, _20 and _32 carry the ordinal values 0, 1 and 2.
 */
namespace GarraRa.UI.Resources
{
    public enum ToolImageSize
    {
        _16 = 0,
        _20 = 1,
        _32 = 2
    }
}
