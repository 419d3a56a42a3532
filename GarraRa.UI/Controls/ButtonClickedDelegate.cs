/*
 * Delegate reporting the sender object and which ButtonType was clicked.
 */
namespace GarraRa.UI.Controls
{
    using System.Windows.Forms;

    public delegate void ButtonClickedDelegate(object sender, ButtonType button);
}
