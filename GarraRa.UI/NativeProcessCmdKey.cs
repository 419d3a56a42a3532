/*
 * Watches a native window's messages and hands each key-down or system key-down, with modifier
 * flags added, to an IProcessCmdKey target. If the target reports the key handled, the message is
 * consumed with a zero result; otherwise default processing runs. Once Dispose clears the target,
 * every message passes straight through.
 */
using System;
using System.Windows.Forms;
using GarraRa.Sys;
using Keys = System.Windows.Forms.Keys;

namespace GarraRa.UI
{
	public class NativeProcessCmdKey : NativeWindow, IDisposable
	{
		public NativeProcessCmdKey (IProcessCmdKey dest)
		{
			m_dest = dest;
		}

		public static Keys AddModifierKeys (Keys key)
		{
			if (UserInput.KeyControlIsDown) key |= Keys.Control;
			if (UserInput.KeyShiftIsDown) key |= Keys.Shift;
			if (UserInput.KeyAltIsDown) key |= Keys.Alt;
			return key;
		}
		
		public virtual void Dispose()
		{
			m_dest = null;
		}

        protected override void WndProc(ref Message m)
        {
        	if (m_dest != null)
        	{
        		if ((m.Msg == Win32.WM_KEYDOWN) || (m.Msg == Win32.WM_SYSKEYDOWN))
        		{
        			// WParam holds only the virtual-key code, so the modifier flags are added from
        			// the live keyboard state.
        			var key = (Keys)(int)m.WParam;
        			{
        				key = AddModifierKeys (key);
	        			if (m_dest.DoProcessCmdKey (this, ref m, key))
	        			{
	        				m.Result = IntPtr.Zero;
	        				return;
	        			}
        			}
        		}
        	}
        	base.WndProc (ref m);
        }
        
        IProcessCmdKey m_dest;
	}
}
