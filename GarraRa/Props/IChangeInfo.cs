namespace GarraRa.Props
{
    /// <summary>
    /// Information about a change of element property values, given by an IChangeSupervisor.
    /// </summary>
    public interface IChangeInfo
    {
    }
}
