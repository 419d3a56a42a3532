/*
 * Kinds of action item; each member's MyInfo attribute holds a WinForms ToolStrip item class, e.g.
 * Button with ToolStripButton and Seperator with ToolStripSeparator.
 */
namespace GarraRa.UI.Actions
{
    using System;
    using System.Windows.Forms;

    [Serializable]
    public enum ActionItemType
    {
        [MyInfo(typeof(ToolStripButton))] 
        Button,
        
        [MyInfo(typeof(ToolStripDropDownButton))] 
        DropDownButton,
        
        [MyInfo(typeof(ToolStripSeparator))] 
        Seperator,
        
        [MyInfo(typeof(ToolStripMenuItem))] 
        MenuItem
    }
}
