/*
 * Orders System.Drawing colors by their packed ARGB integer. The non-generic overload puts null
 * before anything else and otherwise casts both arguments to Color.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Drawing;

namespace GarraRa.Media
{
    public class ColorComparer : IComparer, IComparer<Color>
    {
	
	
	#region IComparer Members

		public int Compare(object x, object y)
		{
		    if(x == null && y == null)
			return 0;

		    if(x == null)
			return -1;

		    if(y == null)
			return +1;

		    Color c1 = (Color)x;
		    Color c2 = (Color)y;

		    return this.Compare(c1, c2);
		}

	#endregion

	#region IComparer<Color> Members

		public int Compare(Color x, Color y)
		{
		    // ToArgb is signed, so colors with alpha 128 or more, including all opaque ones, are
		    // negative and sort before more transparent colors.
		    int c1 = x.ToArgb();
		    int c2 = y.ToArgb();

		    return c1.CompareTo(c2);
		}
	#endregion

    }
}
