/*
 * P/Invoke declaration of GetKeyState from user32.dll, with virtual-key codes for Shift, Ctrl and
 * Alt.
 */
using System.Runtime.InteropServices;

namespace GarraRa.Native
	{
	/// <summary>
	/// Provides PInvokes to <see>user32.dll</see>
	/// </summary>
	public static class User32
		{
		[DllImport("user32.dll")]
		public static extern short GetKeyState(VirtualKeyStates nVirtKey);
		}

	public enum VirtualKeyStates : int
		{
		VK_SHIFT = 0x10,

		VK_CONTROL = 0x11,

		VK_MENU = 0x12
		}
	}
