/*
 * Reports whether Ctrl, Shift or Alt is down by testing the high bit, 0x8000, of GetKeyState. That
 * value reflects the key state seen by the calling thread's message queue rather than the instant
 * hardware state.
 */
using GarraRa.Native;

namespace GarraRa.Sys
{
    static public class UserInput
    {
        public static bool KeyControlIsDown
        {
            get { return (User32.GetKeyState(VirtualKeyStates.VK_CONTROL) & 0x8000) != 0; }
        }

        public static bool KeyShiftIsDown
        {
            get { return (User32.GetKeyState(VirtualKeyStates.VK_SHIFT) & 0x8000) != 0; }
        }

        public static bool KeyAltIsDown
        {
            // VK_MENU is the virtual key for Alt.
            get { return (User32.GetKeyState(VirtualKeyStates.VK_MENU) & 0x8000) != 0; }
        }
    }
}
