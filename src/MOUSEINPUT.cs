/*
 * Mirrors the Win32 MOUSEINPUT structure; sequential layout keeps the declared field order for
 * native input calls.
 */
using System;
using System.Runtime.InteropServices;

namespace SPdriver
{
    [StructLayout(LayoutKind.Sequential)]
    public struct MOUSEINPUT
    {
        public int dx;
        public int dy;
        public uint mouseData;
        public uint dwFlags;
        public uint time;
        public IntPtr dwExtraInfo;
    }
}
