/*
 * Contract to report the available MoveActions flags and carry out a move, returning a bool.
 */
namespace GarraRa.UI.Controls
{
    public interface IMoveSelection
    {
        MoveActions AvailableMoveActions { get; }
        bool DoMoveActions(MoveActions action);
    }
}
