/*
 * Formats a bandwidth value as text with one decimal place, scaling by powers of 1024 into GBit/s,
 * MBit/s or KBit/s.
 */
using System;

namespace GarraRa
{
    public static class BandWidth
    {
        public static string GetFormatedBandwidth(ulong value)
        {
            // The limits are strict, so exactly 1048576 prints as "1024.0 [KBit/s]".
            if (value > 1024 * 1024 * 1024) {
                return String.Format("{0:0.0} [GBit/s]", value / (1024.0 * 1024 * 1024.0));
            } else if (value > 1024 * 1024) {
                return String.Format("{0:0.0} [MBit/s]", value / (1024.0 * 1024.0));
            } else {
                return String.Format("{0:0.0} [KBit/s]", value / 1024.0);
            }
        }
    }
}
