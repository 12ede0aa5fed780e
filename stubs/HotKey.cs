// Stands in for user32 RegisterHotKey/UnregisterHotKey: a key grab on the X root window, and a
// background thread that turns the grabbed key presses into WM_HOTKEY for the window that
// registered them.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;

namespace SPdriver
{
    static class HotKey
    {
        class Registration
        {
            public IntPtr hWnd;
            public int id;
            public int modifiers;
            public int key;
            public int keycode;
            public uint mask;
        }

        // X modifier masks; Lock (CapsLock) and Mod2 (NumLock) must not stop the hotkey.
        const uint ShiftMask = 0x01, LockMask = 0x02, ControlMask = 0x04, Mod1Mask = 0x08, Mod2Mask = 0x10, Mod4Mask = 0x40;
        static readonly uint[] lockVariants = { 0, LockMask, Mod2Mask, LockMask | Mod2Mask };

        static readonly List<Registration> registrations = new List<Registration>();
        static Thread reader;

        /// <summary>
        /// Registers the combination for WM_HOTKEY (wParam = id) to hWnd. modifiers are MOD_ALT 1,
        /// MOD_CONTROL 2, MOD_SHIFT 4, MOD_WIN 8; key is a virtual-key code.
        /// </summary>
        public static void RegKey(IntPtr hWnd, int id, int modifiers, int key)
        {
            UnRegKey(hWnd, id);
            lock (X11.Sync)
            {
                Registration r = new Registration();
                r.hWnd = hWnd;
                r.id = id;
                r.modifiers = modifiers;
                r.key = key;
                r.keycode = X11.KeycodeOf(key);
                r.mask = ((modifiers & 1) != 0 ? Mod1Mask : 0) | ((modifiers & 2) != 0 ? ControlMask : 0)
                       | ((modifiers & 4) != 0 ? ShiftMask : 0) | ((modifiers & 8) != 0 ? Mod4Mask : 0);
                if (r.keycode == 0)
                {
                    return;
                }
                foreach (uint variant in lockVariants)
                {
                    X11.XGrabKey(X11.Display, r.keycode, r.mask | variant, X11.XDefaultRootWindow(X11.Display), true, X11.GrabModeAsync, X11.GrabModeAsync);
                }
                X11.XFlush(X11.Display);
                registrations.Add(r);
                if (reader == null)
                {
                    reader = new Thread(ReadKeys);
                    reader.IsBackground = true;
                    reader.Start();
                }
            }
        }

        /// <summary>
        /// Releases the hotkey that hWnd registered with this id, if any.
        /// </summary>
        public static void UnRegKey(IntPtr hWnd, int id)
        {
            lock (X11.Sync)
            {
                Registration r = registrations.Find(x => x.hWnd == hWnd && x.id == id);
                if (r == null)
                {
                    return;
                }
                registrations.Remove(r);
                foreach (uint variant in lockVariants)
                {
                    X11.XUngrabKey(X11.Display, r.keycode, r.mask | variant, X11.XDefaultRootWindow(X11.Display));
                }
                X11.XFlush(X11.Display);
            }
        }

        /// <summary>
        /// Polls the connection for grabbed key presses; lParam is MAKELPARAM(modifiers, key).
        /// </summary>
        static void ReadKeys()
        {
            IntPtr xevent = Marshal.AllocHGlobal(24 * 8);
            while (true)
            {
                lock (X11.Sync)
                {
                    while (X11.XPending(X11.Display) > 0)
                    {
                        X11.XNextEvent(X11.Display, xevent);
                        X11.XKeyEvent e = (X11.XKeyEvent)Marshal.PtrToStructure(xevent, typeof(X11.XKeyEvent));
                        if (e.type != X11.KeyPress)
                        {
                            continue;
                        }
                        uint mask = e.state & (ShiftMask | ControlMask | Mod1Mask | Mod4Mask);
                        foreach (Registration r in registrations)
                        {
                            if (r.keycode == e.keycode && r.mask == mask)
                            {
                                Win32Api.DeliverMessage(r.hWnd, 0x0312, (IntPtr)r.id, (IntPtr)((r.key << 16) | r.modifiers));
                            }
                        }
                    }
                }
                Thread.Sleep(20);
            }
        }
    }
}
