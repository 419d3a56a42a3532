/*
 * Interop declarations for privilege and power handling: a packed struct holding one LUID with its
 * count and attributes, and kernel32 imports that set the thread's execution state and get the
 * current process pseudo-handle. EXECUTION_STATE supplies the combinable flag bits.
 */
using System.Runtime.InteropServices;

namespace GarraRa.Native
	{
	/// <summary>
	/// With Pack = 1 the fields sit back to back, so Luid starts right after the four-byte Count,
	/// at offset 4.
	/// </summary>
	[StructLayoutAttribute(LayoutKind.Sequential, Pack = 1)]
	public struct TokPriv1Luid
		{
		public int Count;

		public long Luid;

		public int Attr;
		}

	/// <summary>
	/// Provides PInvokes to <see>kernel32.dll</see>
	/// </summary>
	public static class Kernel32
		{
		[DllImport("kernel32.dll")]
		public static extern EXECUTION_STATE SetThreadExecutionState(EXECUTION_STATE esFlags);

		[DllImportAttribute("kernel32.dll", EntryPoint = "GetCurrentProcess", ExactSpelling = true)]
		public static extern System.IntPtr GetCurrentProcess();
		}
	
	[System.Flags]
	public enum EXECUTION_STATE : uint
		{
		ES_CONTINUOUS = 0x80000000,

		ES_DISPLAY_REQUIRED = 0x00000002,

		ES_SYSTEM_REQUIRED = 0x00000001
		}
	}
