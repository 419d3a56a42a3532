/*
 * Converts a bitmap into an Icon that wraps a GDI handle from GetHicon; Icon.FromHandle does not
 * take ownership of that handle.
 */
using System.Drawing;

namespace GarraRa.Drawing
{
    public static class DrawingTools
    {
        /// <summary>
        /// <seealso cref="http://msdn.microsoft.com/ja-JP/library/system.drawing.icon.fromhandle(VS.80).aspx"/>
        /// </summary>
        public static Icon ToIcon(Bitmap source)
        {
            return Icon.FromHandle(source.GetHicon());
        }
    }
}
