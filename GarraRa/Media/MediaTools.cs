/*
 * Converts hue, saturation and lightness to an RGB colour with the usual HSL formulas; for
 * example, (0, 1, 0.5) gives (255, 0, 0).
 */
using System;
using System.Drawing;

namespace GarraRa.Media
{
    public static class MediaTools
    {
        /// <summary>
        /// Builds a colour from hue (degrees), saturation and lightness (0..1): the inverse of
        /// Color.GetHue, GetSaturation and GetBrightness.
        /// </summary>
        public static Color ColorFromHSL(float h, float s, float l)
        {
            // Zero or negative saturation gives a grey; l = 0.5 gives 128 in each channel.
            if (s <= 0)
            {
                int gray = (int)Math.Round(l * 255);
                return Color.FromArgb(gray, gray, gray);
            }

            // q and p are the upper and lower channel levels; red, green and blue sample the hue
            // shifted by +1/3, 0 and -1/3.
            float q = l < 0.5f ? l * (1 + s) : l + s - l * s;
            float p = 2 * l - q;
            float hue = h / 360f;
            return Color.FromArgb(
                HueToColorByte(p, q, hue + 1f / 3),
                HueToColorByte(p, q, hue),
                HueToColorByte(p, q, hue - 1f / 3));
        }

        private static int HueToColorByte(float p, float q, float t)
        {
            // t is wrapped into 0..1, and c is then clamped to 0..1 before it is scaled to a byte.
            if (t < 0)
                t += 1;
            if (t > 1)
                t -= 1;

            float c;
            if (t < 1f / 6)
                c = p + (q - p) * 6 * t;
            else if (t < 0.5f)
                c = q;
            else if (t < 2f / 3)
                c = p + (q - p) * (2f / 3 - t) * 6;
            else
                c = p;
            return (int)Math.Round(Math.Min(1, Math.Max(0, c)) * 255);
        }
    }
}
