/*
 * Event delegate taking a sender and IndexedEventArgs, returning nothing.
 */
namespace GarraRa.UI.Controls
{
    public delegate void IndexedEventHandler(object sender, IndexedEventArgs args);
}
