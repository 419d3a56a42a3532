namespace GarraRa.UI
{
    /// <summary>
    /// Windows message numbers.
    /// </summary>
    public static class Win32
    {
        public const int
            WM_KEYDOWN = 0x0100,
            WM_SYSKEYDOWN = 0x0104;
    }
}
