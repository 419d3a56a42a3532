namespace GarraRa.Props
{
    /// <summary>
    /// Defines the capabiltiy to refresh the object.
    /// </summary>
    public interface IRefreshable
    {
        void Refresh();
    }
}
