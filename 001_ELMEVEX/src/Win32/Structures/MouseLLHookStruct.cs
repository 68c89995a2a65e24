namespace ELMEVEX.Win32.Structures
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Describes a low-level mouse input event passed to the hook procedure.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    internal struct MouseLLHookStruct
    {
        public Win32.Structures.Point Point;

        public int MouseData;

        public int Flags;

        public int Time;

        /// <summary>
        /// The native field is pointer-sized; as int it fits only 32-bit processes.
        /// </summary>
        public int ExtraInfo;
    }
}
