/*
 * Lays out five int fields in declared order to match a native keyboard hook record, so reordering
 * or retyping any field would misread the record.
 */
namespace ELMEVEX.Win32.Structures
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Used in keyboard hook processing.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    internal struct KeyboardHookStruct
    {
        public int VirtualKeyCode;

        public int ScanCode;

        public int Flags;

        public int Time;

        public int ExtraInfo;
    }
}
