/*
 * Keeps the system awake or the display on by passing two flags to SetThreadExecutionState
 * together with ES_CONTINUOUS, so each setting lasts until the next call. Each setter resends the
 * full state, and Dispose clears both flags and sends the plain continuous state, which returns to
 * normal idle behavior. The state is recorded for the calling thread.
 */
using System;
using GarraRa.Native;

namespace GarraRa.Sys
{
    public class PowerControl : IDisposable
    {
        public PowerControl()
        { }

        public void Dispose()
        {
            m_displayRequired = false;
            m_systemRequired = false;
            UpdateState();
        }

        private void UpdateState()
        {
            // ES_CONTINUOUS alone releases both requests, and the required flags are added on top
            // of it.
            EXECUTION_STATE state = EXECUTION_STATE.ES_CONTINUOUS;

            if (m_displayRequired)
                state |= EXECUTION_STATE.ES_DISPLAY_REQUIRED;
            if (m_systemRequired)
                state |= EXECUTION_STATE.ES_SYSTEM_REQUIRED;

            Kernel32.SetThreadExecutionState(state);
        }

        public bool DisplayRequired
        {
            get { return m_displayRequired; }
            set
            {
                m_displayRequired = value;

                UpdateState();
            }
        }

        public bool SystemRequired
        {
            get { return m_systemRequired; }
            set
            {
                m_systemRequired = value;
                UpdateState();
            }
        }

        private bool m_displayRequired = false;
        private bool m_systemRequired = false;
    }
}
