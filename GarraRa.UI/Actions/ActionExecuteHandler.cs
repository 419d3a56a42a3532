/*
 * Delegate taking the sending Action and an arbitrary data object, returning nothing.
 */
namespace GarraRa.UI.Actions
{
    public delegate void ActionExecuteHandler(Action sender, object data);
}
