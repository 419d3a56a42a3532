/*
 * Three-way selection state: None, Part or Full, with implicit values 0, 1 and 2.
 */
namespace GarraRa.UI
{
    public enum SelectedState
    {
        None,

        Part,

        Full
    }
}
