namespace ELMEVEX.Win32.Structures
{
    using System.Runtime.InteropServices;

    // Point describes a point on the screen.
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    internal struct Point
    {
        /// <summary>
        /// Screen coordinates in the native sequential layout.
        /// </summary>
        public int X;
        public int Y;
    }
}
