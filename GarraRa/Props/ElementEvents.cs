/*
 * Declares element position relations and the handler signatures for element and element-move
 * events.
 */
namespace GarraRa.Props
{
    public enum ElementRelation
    {
        Unknown,
        Before,
        After,
        Child,
    }

    public delegate void ElementEventHandler(object sender, ElementEventArgs e);
    public delegate void ElementMoveHandler(object sender, ElementMoveEventArgs e);
}
