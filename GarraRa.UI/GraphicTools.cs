/*
 * Bitmap helpers for drawing. These find the bounding box of the visibly opaque pixels, make
 * thumbnails scaled to fit and centered on a transparent background, draw rectangles with
 * selectable rounded corners, and build a tiled brush of diagonal slashes. The thumbnail overloads
 * chain from a size alone, through an optional trim of transparent borders, to an explicit source
 * rectangle.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace GarraRa.UI;

/// <summary>
/// Defines GraphTools functions
/// </summary>
public static class GraphicTools
{
    /// <summary>
    /// Gets transparency bounds of bitmap
    /// </summary>
    /// <param name="image">source image</param>
    public static Rectangle GetRealBitmapSize(Bitmap image)
    {
        // Lock source bits

        var sourceData = image.LockBits(new Rectangle(0, 0, image.Width, image.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
        // Rows can be padded, so each row's start is found from the stride, not from width times
        // 4.
        var stride = sourceData.Stride;
        var sourceBuffer = new byte[stride * sourceData.Height];
        Marshal.Copy(sourceData.Scan0, sourceBuffer, 0, sourceBuffer.Length);
        image.UnlockBits(sourceData);

        // Get real size

        var left = image.Width - 1;
        var right = 0;
        var top = image.Height - 1;
        var bottom = 0;
        var pos = 0;

        for (int y = 0; y < image.Height; y++)
        {
            // Pixels in Format32bppArgb memory are stored as B, G, R, A bytes, so offset 3 within
            // each 4-byte pixel is alpha.
            pos = stride * y + 3;

            for (int x = 0; x < image.Width; x++)
            {
                // Pixels with alpha of 16 or less count as transparent. A single opaque pixel at
                // (3,5) yields Rectangle(3,5,1,1).
                if (sourceBuffer[pos] > 16)
                {
                    if (x < left) left = x;
                    if (x > right) right = x;
                    if (y < top) top = y;
                    if (y > bottom) bottom = y;
                }

                pos += 4;
            }
        }

        // If no pixel passed the threshold, the bounds stay inverted and fall back to the full
        // image size.
        if (right < left)
        {
            left = 0;
            right = image.Width - 1;
        }

        if (bottom < top)
        {
            top = 0;
            bottom = image.Height - 1;
        }

        return new Rectangle(left, top, right - left + 1, bottom - top + 1);
    }

    /// <summary>
    /// Creates thumbnail.
    /// </summary>
    /// <param name="source">source bitmap</param>
    /// <param name="maxDestSize">max destination bitmap size</param>
    public static Bitmap CreateThumbnail(Bitmap source, Size maxDestSize)
    {
        // Uses the whole source, with no border trimming, and shrinks the output to the scaled
        // size.
        return CreateThumbnail(source, false, maxDestSize, true);
    }

    /// <summary>
    /// Creates thumbnail.
    /// </summary>
    /// <param name="source">source bitmap</param>
    /// <param name="removeAlphaBorder">remove transparent border</param>
    /// <param name="destSize">max destination bitmap size</param>
    /// <param name="allowShrink">shrink the destination bitmap to the real size</param>
    public static Bitmap CreateThumbnail(Bitmap source, bool removeAlphaBorder, Size destSize, bool allowShrink)
    {
        Rectangle sourceRect;
        if (removeAlphaBorder)
            sourceRect = GetRealBitmapSize(source);
        else
            sourceRect = new Rectangle(0, 0, source.Width, source.Height);
        return CreateThumbnail(source, sourceRect, destSize, allowShrink);
    }

    /// <summary>
    /// Creates thumbnail.
    /// </summary>
    /// <param name="source">source bitmap</param>
    /// <param name="sourceRect">source rectangle</param>
    /// <param name="destSize">max destination bitmap size</param>
    /// <param name="allowShrink">shrink the destination bitmap to the real size</param>
    public static Bitmap CreateThumbnail(Bitmap source, Rectangle sourceRect, Size destSize, bool allowShrink)
    {
        // Get source bitmap params

        var outSize = source.Size;
        outSize.Width = Math.Max(sourceRect.Width, 1);
        outSize.Height = Math.Max(sourceRect.Height, 1);

        // Calculate new size

        var wRatio = (float)destSize.Width / (float)sourceRect.Width;
        var hRatio = (float)destSize.Height / (float)sourceRect.Height;
        // The smaller ratio keeps the aspect ratio. For a 200x100 source and a 50x50 target, the
        // ratios are 0.25 and 0.5, so realSize is 50x25. Ratios above 1 enlarge the image: a 20x10
        // source gives 50x25.
        var ratio = Math.Min(wRatio, hRatio);

        var realSize = new Size(
            (int)Math.Round(sourceRect.Width * ratio),
            (int)Math.Round(sourceRect.Height * ratio));

        // With shrinking, the bitmap is exactly realSize (50x25). Without it, the bitmap stays
        // 50x50 and the image is letterboxed.
        if (allowShrink)
        {
            // Using only the real size

            destSize.Width = realSize.Width;
            destSize.Height = realSize.Height;
        }

        // Create new bitmap

        var retVal = new Bitmap(destSize.Width, destSize.Height, PixelFormat.Format32bppArgb);

        // Draw image

        using (var g = Graphics.FromImage(retVal))
        {
            // Clearing to transparent makes the letterbox margins transparent.
            g.Clear(Color.Transparent);
            g.InterpolationMode = InterpolationMode.High;

            // The image is centered with integer halving: a 25-pixel-high image in 50 pixels
            // starts at y = 12.
            var destRect = new Rectangle(
                (destSize.Width - realSize.Width) / 2, (destSize.Height - realSize.Height) / 2,
                realSize.Width, realSize.Height);

            g.DrawImage(source, destRect, sourceRect, GraphicsUnit.Pixel);
        }

        return retVal;
    }

    public static void DrawRoundedRectangle(Graphics g, Rectangle r, int d, Pen p)
    {
        DrawRoundedRectangle(g, r, d, p, null);
    }

    public static void DrawRoundedRectangle(Graphics g, Rectangle r, int d, Pen pen, Brush brush)
    {
        DrawRoundedRectangle(g, r, d, pen, brush, Corner.All);
    }
    public static void DrawRoundedRectangle(Graphics g, Rectangle r, int d, Pen pen, Brush brush, Corner roundedCorners)
    {
        // Draws a plain rectangle when rounding is turned off globally or the diameter is below 2.
        if (!MAColorTable.AllowRoundedCorners || d < 2)
        {
            if (brush != null)
                g.FillRectangle(brush, r);
            if (pen != null)
                g.DrawRectangle(pen, r);
            return;
        }

        GraphicsPath gp = new GraphicsPath();
        int halfD = d / 2;
        // The diameter is rounded down to an even number, so arcs of size d meet edges shortened
        // by exactly halfD. For example, d = 7 gives halfD 3 and d 6.
        d = halfD * 2;

        if (d > 0)
        {
            // draw left line
            Point from = new Point(r.X, r.Y + r.Height + 1);
            // Each edge is shortened by halfD only at the corners that are rounded. The edges and
            // arcs go round the rectangle in order, so they form one continuous outline.
            if ((roundedCorners & Corner.BottomLeft) != 0) from.Y -= halfD;
            Point to = new Point(r.X, r.Y);
            if ((roundedCorners & Corner.TopLeft) != 0) to.Y += halfD;
            gp.AddLine(from, to);

            // draw top left arc
            if ((roundedCorners & Corner.TopLeft) != 0)
                gp.AddArc(r.X, r.Y, d, d, 180, 90);

            // draw top line
            from = new Point(r.X, r.Y);
            if ((roundedCorners & Corner.TopLeft) != 0) from.X += halfD;
            to = new Point(r.X + r.Width, r.Y);
            if ((roundedCorners & Corner.TopRight) != 0) to.X -= halfD;
            gp.AddLine(from, to);

            // draw top right arc
            if ((roundedCorners & Corner.TopRight) != 0)
                gp.AddArc(r.X + r.Width - d, r.Y, d, d, 270, 90);

            // draw right line
            from = new Point(r.X + r.Width, r.Y);
            if ((roundedCorners & Corner.TopRight) != 0) from.Y += halfD;
            to = new Point(r.X + r.Width, r.Y + r.Height);
            if ((roundedCorners & Corner.BottomRight) != 0) to.Y -= halfD;
            gp.AddLine(from, to);

            // draw bottom right arc
            if ((roundedCorners & Corner.BottomRight) != 0)
                gp.AddArc(r.X + r.Width - d, r.Y + r.Height - d, d, d, 0, 90);

            // draw bottom line
            from = new Point(r.X + r.Width, r.Y + r.Height);
            if ((roundedCorners & Corner.BottomRight) != 0) from.X -= halfD;
            to = new Point(r.X, r.Y + r.Height);
            if ((roundedCorners & Corner.BottomLeft) != 0) to.X += halfD;
            gp.AddLine(from, to);

            // draw bottom left arc
            if ((roundedCorners & Corner.BottomLeft) != 0)
                gp.AddArc(r.X, r.Y + r.Height - d, d, d, 90, 90);

            // The path is filled before it is outlined, so the pen draws over the fill's edge.
            if (brush != null)
                g.FillPath(brush, gp);
            if (pen != null)
                g.DrawPath(pen, gp);
        }
        gp.Dispose();
    }

    /// <summary>
    /// Creates brush with slash on background.
    /// </summary>
    /// <param name="size">size of brush bitmap</param>
    /// <param name="forePen">slash pen</param>
    /// <param name="backBrush">background brush</param>
    public static Brush CreateSlashedBrush(int size, Pen forePen, Brush backBrush)
    {
        var r = new Rectangle(0, 0, size, size);
        var slashBitmap = new Bitmap(r.Width, r.Height);

        using (var g = Graphics.FromImage(slashBitmap))
        {
            g.FillRectangle(backBrush, r);
            // The line runs from just outside the bottom-left corner to just outside the
            // top-right, so neighboring tiles join into continuous diagonal stripes.
            g.DrawLine(forePen, new Point(-1, size), new Point(size, -1));
        }
        var brush = new TextureBrush(slashBitmap);
        slashBitmap.Dispose();
        return brush;
    }
}
