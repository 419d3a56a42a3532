/*
 * Combinable clipboard flags; None is zero, and Cut, Copy and Paste take one bit each.
 */
namespace GarraRa.UI.Controls
{
    using System;

    [Flags]
    public enum ClipboardActions
    {
        None    = 0x00,
        Cut     = 0x01,
        Copy    = 0x02,
        Paste   = 0x04
    }
}
