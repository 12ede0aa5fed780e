/*
 * Lays out a WM_COPYDATA payload in sequential field order for marshalling to native window
 * messages.
 */
using System;
using System.Runtime.InteropServices;

namespace SPdriver
{
    /// <summary>
    /// WM_COPYDATA payload.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct COPYDATASTRUCT
    {
        public IntPtr dwData;
        public int cbData;
        public IntPtr lpData;
    }
}
