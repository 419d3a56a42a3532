namespace GarraRa.UI
{
    /// <summary>
    /// Marks a colour table that also holds the colours of docking panels (the Dock* members of
    /// <see cref="MAColorTable" />).
    /// </summary>
    public interface IDockColors
    {
    }
}
