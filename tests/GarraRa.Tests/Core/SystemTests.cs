/*
 * Checks the thin wrappers over operating-system state: power requests, privileges and
 * modifier-key state. The power test reads the thread's execution state by calling
 * SetThreadExecutionState, which returns the previous state, so each read also sets the state. The
 * key tests press real keys on the X server through xdotool and poll the UserInput properties
 * while a key is held.
 */
using System.Diagnostics;
using System.Threading;
using GarraRa.Native;
using GarraRa.Sys;
using Xunit;

namespace GarraRa.Tests.Core
{
    public class SystemTests
    {
        // C26
        [Fact]
        public void PowerControlKeepsDisplayAndSystemAwake()
        {
            using (var power = new PowerControl())
            {
                power.DisplayRequired = true;
                power.SystemRequired = true;
                Assert.Equal(EXECUTION_STATE.ES_CONTINUOUS | EXECUTION_STATE.ES_DISPLAY_REQUIRED | EXECUTION_STATE.ES_SYSTEM_REQUIRED,
                    Kernel32.SetThreadExecutionState(EXECUTION_STATE.ES_CONTINUOUS));
                power.DisplayRequired = false;
                // Passing the expected flags back keeps the system request in place while the
                // state is read.
                Assert.Equal(EXECUTION_STATE.ES_CONTINUOUS | EXECUTION_STATE.ES_SYSTEM_REQUIRED,
                    Kernel32.SetThreadExecutionState(EXECUTION_STATE.ES_CONTINUOUS | EXECUTION_STATE.ES_SYSTEM_REQUIRED));
            }
            // After Dispose only ES_CONTINUOUS remains, so disposing drops both requests.
            Assert.Equal(EXECUTION_STATE.ES_CONTINUOUS, Kernel32.SetThreadExecutionState(EXECUTION_STATE.ES_CONTINUOUS));
        }

        // C26
        [Fact]
        public void PrivilegesCanBeEnabled()
        {
            // The shutdown privilege is expected to be enabled for the test process.
            Assert.True(Advapi32.EnablePrivilege(Advapi32.SE_SHUTDOWN_NAME));
        }

        // Holds the key down while the check runs; the X server lets go of it when xdotool ends.
        static bool SeenWhilePressed(string key, System.Func<bool> isDown)
        {
            // Keydown, sleep and keyup run in one xdotool call, so the key stays down about a
            // second. Polling up to 50 times, 20 ms apart, stops at the first true reading.
            // WaitForExit waits for the release, which is why the caller can then check Shift is
            // up.
            using (var p = Process.Start(new ProcessStartInfo("xdotool", "keydown " + key + " sleep 1 keyup " + key) { UseShellExecute = false }))
            {
                bool seen = false;
                for (int i = 0; i < 50 && !seen; i++, Thread.Sleep(20))
                    seen = isDown();
                p.WaitForExit();
                return seen;
            }
        }

        // C26: a modifier pressed on the X server is seen as pressed
        [Fact]
        public void UserInputSeesModifierKeys()
        {
            Assert.True(SeenWhilePressed("shift", () => UserInput.KeyShiftIsDown));
            Assert.False(UserInput.KeyShiftIsDown);
            Assert.True(SeenWhilePressed("ctrl", () => UserInput.KeyControlIsDown));
            // Holding alt must not also report shift.
            Assert.True(SeenWhilePressed("alt", () => UserInput.KeyAltIsDown && !UserInput.KeyShiftIsDown));
        }
    }
}
