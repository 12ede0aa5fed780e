using System;
using System.Runtime.InteropServices;

namespace SPdriver
{
    /// <summary>
    /// A SendInput record; only the mouse member is used.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct INPUT
    {
        public int type;
        public MOUSEINPUT mi;
    }
}
