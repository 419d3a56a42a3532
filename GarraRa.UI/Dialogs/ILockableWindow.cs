/*
 * Contract for a window exposing a readable and writable Locked flag.
 */
namespace GarraRa.UI.Dialogs
{
    public interface ILockableWindow
    {
        bool Locked { get; set; }
    }
}
