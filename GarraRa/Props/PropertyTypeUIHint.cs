/*
 * Hints which editor control, if any, should display a property.
 */
namespace GarraRa.Props
{
    public enum PropertyTypeUIHint
    {
        None,

        DropDown,

        TrackBar,

        NumericUpDown,

        Label,

        TextBox
    }
}
