/*
 * Delegate receiving only the sending Action, with no extra data and no result.
 */
namespace GarraRa.UI.Actions
{
    public delegate void ActionUpdateHandler(Action sender);
}
