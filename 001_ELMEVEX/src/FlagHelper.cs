#region Using directives

#endregion


namespace ELMEVEX
{
    public static class FlagHelper
    {
        /// <summary>
        /// Index selects a bit from 0 to 31; the shift count is taken modulo 32, so 32 acts as 0.
        /// </summary>
        public static bool IsOn(int flag, int index)
        {
            return (flag & (1 << index)) != 0;
        }
        public static int TurnOnOff(int flag, int index, bool on)
        {
            // Clears the bit when on is false and sets it otherwise, returning a new value.
            return !on ? flag & ~(1 << index) : flag | (1 << index);
        }
        /// <summary>
        /// Reads bit index (0 to 7) of a byte of flags.
        /// </summary>
        public static bool FlagGetBit(this byte flag, int index)
        {
            return IsOn(flag, index);
        }
        /// <summary>
        /// Returns the byte with bit index (0 to 7) set or cleared.
        /// </summary>
        public static byte FlagSetBit(this byte flag, int index, bool on)
        {
            return (byte)TurnOnOff(flag, index, on);
        }
    }
}
