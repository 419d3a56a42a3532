/*
 * Contract to report the available ClipboardActions flags and carry out one, returning a bool.
 */
namespace GarraRa.UI.Controls
{
    public interface IClipboardSource
    {
        ClipboardActions AvailableClipboardActions { get; }
        bool DoClipboardAction(ClipboardActions singleAction);
    }
}
