/*
 * Display modes for an action; each member's MyInfo attribute holds the matching WinForms
 * ToolStripItemDisplayStyle value.
 */
namespace GarraRa.UI.Actions
{
    using System;
    using System.Windows.Forms;

    [Serializable]
    public enum ActionDisplayStyle
    {
        [MyInfo(ToolStripItemDisplayStyle.None)]
        None,

        [MyInfo(ToolStripItemDisplayStyle.Image)]
        Image,

        [MyInfo(ToolStripItemDisplayStyle.ImageAndText)]
        ImageAndText,

        [MyInfo(ToolStripItemDisplayStyle.Text)]
        Text,
    }
}
