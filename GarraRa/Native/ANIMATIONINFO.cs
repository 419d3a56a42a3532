/*
 * Interop struct whose constructor fills cbSize with the struct's own marshalled size, as the
 * native call expects.
 */
using System.Runtime.InteropServices;

namespace GarraRa.Native
{
    public struct ANIMATIONINFO
    {
        public uint cbSize;
        public int iMinAnimate;

        public ANIMATIONINFO(int iMinAnimate)
        {
            this.cbSize = (uint)Marshal.SizeOf(typeof(ANIMATIONINFO));
            this.iMinAnimate = iMinAnimate;
        }
    }
}
