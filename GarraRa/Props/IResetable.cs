namespace GarraRa.Props
{
    /// <summary>
    /// Defines the capabiltiy to reset or invalidate the object.
    /// </summary>
    public interface IResetable
    {
        bool Reset();
    }
}
