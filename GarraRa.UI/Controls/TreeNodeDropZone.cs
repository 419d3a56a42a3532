/*
 * Internal enum naming a position relative to a tree node: None, Before or After.
 */
namespace GarraRa.UI.Controls
{
    enum TreeNodeDropZone
    {
        None,
        Before,
        After
    }
}
