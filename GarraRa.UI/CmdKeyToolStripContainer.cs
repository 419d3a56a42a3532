/*
 * Lets this container handle a forwarded key message as a command key by pointing the message at
 * its own handle for the call.
 */
using System;
using System.Windows.Forms;

namespace GarraRa.UI
{
	public class CmdKeyToolStripContainer : ToolStripContainer, IProcessCmdKey
	{
		public virtual bool DoProcessCmdKey (object sender, ref Message msg, Keys keyData)
		{
            IntPtr hWnd = msg.HWnd;
            msg.HWnd = Handle;
            bool r = ProcessCmdKey(ref msg, keyData);
            msg.HWnd = hWnd;
            return r;
		}
	}
}
