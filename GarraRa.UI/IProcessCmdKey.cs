/*
 * Key-handling contract taking the window Message by reference plus Keys data, returning bool.
 */
namespace GarraRa.UI
{
    using System.Windows.Forms;

    public interface IProcessCmdKey
    {
        bool DoProcessCmdKey(object sender, ref Message msg, Keys keyData);
    }
}
