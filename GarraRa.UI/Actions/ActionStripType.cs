/*
 * Strip kinds, each tagged through MyInfo with a WinForms strip class: MenuStrip or ToolStrip.
 */
namespace GarraRa.UI.Actions
{
    using System;
    using System.Windows.Forms;

    [Serializable]
    public enum ActionStripType
    {
        [MyInfo(typeof(MenuStrip))]
        MenuStrip,

        [MyInfo(typeof(ToolStrip))]
        ToolStrip,
    }
}
