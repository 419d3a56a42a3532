/*
 * Combinable move flags: None is zero, and Previous, Next, PreviousSubItem and NextSubItem take
 * one bit each.
 */
namespace GarraRa.UI.Controls
{
    using System;

    [Flags]
    public enum MoveActions
    {
        None            = 0x00,
        Previous        = 0x01,
        Next            = 0x02,
        PreviousSubItem = 0x04,
        NextSubItem     = 0x08
    }
}
