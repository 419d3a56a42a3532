/*
 * Declarations of registry and process-token functions in advapi32.dll, plus a helper that enables
 * one named privilege in the current process token. The constants are the access rights, the
 * privilege attribute and the privilege names used with these calls.
 */
using System;
using System.Runtime.InteropServices;

namespace GarraRa.Native
{
    static public class Advapi32
    {
        public const int
            SE_PRIVILEGE_ENABLED = 0x0002,
            TOKEN_QUERY = 0x00000008,
            TOKEN_ADJUST_PRIVILEGES = 0x00000020;
        public const string
            SE_TIME_ZONE_NAMETEXT = "SeTimeZonePrivilege",
            SE_SHUTDOWN_NAME = "SeShutdownPrivilege";

        [DllImport("advapi32.dll")]
        public static extern int RegCreateKeyA(uint hKey, string lpSubKey, ref IntPtr phkResult);

        [DllImport("advapi32.dll")]
        public static extern int RegCloseKey(IntPtr hKey);

        [DllImport("advapi32.dll")]
        static extern Int64 RegOverridePredefKey(IntPtr hkey, IntPtr hnewKey);

        [DllImport("advapi32.dll", ExactSpelling = true, SetLastError=true)]
        public static extern bool AdjustTokenPrivileges(IntPtr htok, bool disall, ref TokPriv1Luid newst, int len, IntPtr prev, IntPtr relen);

        [DllImport("advapi32.dll", ExactSpelling = true, SetLastError = true)]
        public static extern bool OpenProcessToken(IntPtr h, int acc, ref IntPtr phtok);

        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern bool LookupPrivilegeValue(string host, string name, ref Int64 pluid);

        /// <summary>
        /// Opens the current process token with adjust and query rights, looks up the LUID for the
        /// privilege name, and enables it as a single-entry privilege set. The result is the
        /// AdjustTokenPrivileges return value, and any exception, for instance when the DLL cannot
        /// be loaded, gives false.
        /// </summary>
        public static bool EnablePrivilege(string privilegeName)
        {
            try
            {
                bool retVal;
                TokPriv1Luid tkp;

                IntPtr thisHandle = Kernel32.GetCurrentProcess();
                IntPtr htok = IntPtr.Zero;
                retVal = OpenProcessToken(thisHandle, TOKEN_ADJUST_PRIVILEGES | TOKEN_QUERY, ref htok);

                // get the luid
                tkp.Count = 1;
                tkp.Luid = 0;
                // Count is 1 because the structure carries exactly one LUID and attribute pair,
                // marked here as enabled.
                tkp.Attr = SE_PRIVILEGE_ENABLED;

                // A null host looks the name up on the local system.
                retVal = LookupPrivilegeValue(null, privilegeName, ref tkp.Luid);

                // enable the privilege
                retVal = AdjustTokenPrivileges(htok, false, ref tkp, 0, IntPtr.Zero, IntPtr.Zero);

                return retVal;
            }
            catch
            {
                return false;
            }
        }
    }
}
