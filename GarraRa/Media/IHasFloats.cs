/*
 * Lets code read and write components by index and get their count.
 */
namespace GarraRa.Media
{
    public interface IHasFloats
    {
        float GetFloat(int index);
        void SetFloat(int index, float value);
        int GetDimensions();
    }
}
