/*
 * Bit flags naming dialog buttons; each single button is a distinct power of two so buttons can be
 * combined, and each member's MyInfo attribute holds a DialogResult.
 */
namespace GarraRa.UI.Controls
{
    using System;
    using System.Windows.Forms;
    using GarraRa.Props;
    using GarraRa.Media;

    [Flags]
    public enum ButtonType
    {
        [MyInfo(DialogResult.OK)]
        Ok =        0x0001,
        [MyInfo(DialogResult.Cancel)]
        Cancel =    0x0002,
        /// <summary>
        /// Tagged OK, the same as Ok, Previous, Next and Finish.
        /// </summary>
        [MyInfo(DialogResult.OK)]
        Apply =     0x0004,
        [MyInfo(DialogResult.OK)]
        Previous =  0x0008,
        [MyInfo(DialogResult.OK)]
        Next =      0x0010,
        [MyInfo(DialogResult.OK)]
        Finish =    0x0020,
        [MyInfo(DialogResult.None)]
        Help =      0x0040,
        [MyInfo(DialogResult.None)]
        Close =     0x0080,
        [MyInfo(DialogResult.Yes)]
        Yes =       0x0100,
        [MyInfo(DialogResult.No)]
        No =        0x0200,

        /// <summary>
        /// Combinations: OKCancel is 0x0003, YesNo 0x0300 and YesNoCancel 0x0302, each tagged
        /// DialogResult.None.
        /// </summary>
        [MyInfo(DialogResult.None)]
        OKCancel = Ok | Cancel,
        [MyInfo(DialogResult.None)]
        YesNo = Yes | No,
        [MyInfo(DialogResult.None)]
        YesNoCancel = Yes | No | Cancel,
    }
}
