// Stands in for the window system under user32's input functions and its messages between
// programs: the libX11 and libXtst (XTest) calls with which SendInput, keybd_event and HotKey act
// on the X display's real pointer and keyboard, and XWindows reaches other programs' windows,
// through one Display connection of our own.
using System;
using System.Runtime.InteropServices;

namespace SPdriver
{
    internal static class X11
    {
        #region Connection
        /// <summary>
        /// Guards every call on Display; Xlib is not initialised for threads.
        /// </summary>
        public static readonly object Sync = new object();

        static IntPtr display;

        /// <summary>
        /// The connection to $DISPLAY, opened on first use. Use only inside lock (Sync).
        /// </summary>
        public static IntPtr Display
        {
            get
            {
                if (display == IntPtr.Zero)
                {
                    display = XOpenDisplay(null);
                }
                return display;
            }
        }

        /// <summary>
        /// The X keycode of a Windows virtual key (0 when unmapped): 91 (left Windows) is Super_L,
        /// letters and digits are their ASCII keysyms. Use only inside lock (Sync).
        /// </summary>
        public static int KeycodeOf(int vk)
        {
            int keysym = 0;
            if (vk == 91)
            {
                keysym = 0xFFEB;
            }
            else if ((vk >= '0' && vk <= '9') || (vk >= 'A' && vk <= 'Z'))
            {
                keysym = vk;
            }
            return keysym == 0 ? 0 : XKeysymToKeycode(Display, (IntPtr)keysym);
        }
        #endregion

        #region Xlib
        /// <summary>
        /// The key fields at the head of an XEvent (the whole union is 24 longs).
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct XKeyEvent
        {
            public int type;
            public IntPtr serial;
            public int send_event;
            public IntPtr display;
            public IntPtr window;
            public IntPtr root;
            public IntPtr subwindow;
            public IntPtr time;
            public int x;
            public int y;
            public int x_root;
            public int y_root;
            public uint state;
            public uint keycode;
            public int same_screen;
        }

        /// <summary>
        /// An XClientMessageEvent with format 32: five longs of data.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct XClientMessageEvent
        {
            public int type;
            public IntPtr serial;
            public int send_event;
            public IntPtr display;
            public IntPtr window;
            public IntPtr message_type;
            public int format;
            public IntPtr ptr1;
            public IntPtr ptr2;
            public IntPtr ptr3;
            public IntPtr ptr4;
            public IntPtr ptr5;
        }

        public const int KeyPress = 2;
        public const int ClientMessage = 33;
        public const int GrabModeAsync = 1;
        public const int XA_STRING = 31;

        [DllImport("libX11.so.6")]
        public static extern IntPtr XOpenDisplay(string displayName);

        [DllImport("libX11.so.6")]
        public static extern int XFlush(IntPtr display);

        [DllImport("libX11.so.6")]
        public static extern IntPtr XDefaultRootWindow(IntPtr display);

        [DllImport("libX11.so.6")]
        public static extern byte XKeysymToKeycode(IntPtr display, IntPtr keysym);

        [DllImport("libX11.so.6")]
        public static extern int XGrabKey(IntPtr display, int keycode, uint modifiers, IntPtr grabWindow, bool ownerEvents, int pointerMode, int keyboardMode);

        [DllImport("libX11.so.6")]
        public static extern int XUngrabKey(IntPtr display, int keycode, uint modifiers, IntPtr grabWindow);

        [DllImport("libX11.so.6")]
        public static extern int XPending(IntPtr display);

        [DllImport("libX11.so.6")]
        public static extern int XNextEvent(IntPtr display, IntPtr xevent);

        [DllImport("libX11.so.6")]
        public static extern int XQueryTree(IntPtr display, IntPtr window, out IntPtr root, out IntPtr parent, out IntPtr children, out int count);

        [DllImport("libX11.so.6")]
        public static extern int XFetchName(IntPtr display, IntPtr window, out IntPtr name);

        [DllImport("libX11.so.6")]
        public static extern int XFree(IntPtr data);

        [DllImport("libX11.so.6")]
        public static extern IntPtr XInternAtom(IntPtr display, string name, bool onlyIfExists);

        [DllImport("libX11.so.6")]
        public static extern int XSendEvent(IntPtr display, IntPtr window, bool propagate, IntPtr eventMask, ref XClientMessageEvent xevent);

        [DllImport("libX11.so.6")]
        public static extern int XChangeProperty(IntPtr display, IntPtr window, IntPtr property, IntPtr type, int format, int mode, byte[] data, int count);

        [DllImport("libX11.so.6")]
        public static extern int XGetWindowProperty(IntPtr display, IntPtr window, IntPtr property, IntPtr offset, IntPtr length, bool delete, IntPtr type,
            out IntPtr actualType, out int actualFormat, out IntPtr count, out IntPtr bytesAfter, out IntPtr data);
        #endregion

        #region XTest
        [DllImport("libXtst.so.6")]
        public static extern int XTestFakeMotionEvent(IntPtr display, int screen, int x, int y, IntPtr delay);

        [DllImport("libXtst.so.6")]
        public static extern int XTestFakeRelativeMotionEvent(IntPtr display, int dx, int dy, IntPtr delay);

        [DllImport("libXtst.so.6")]
        public static extern int XTestFakeButtonEvent(IntPtr display, uint button, bool isPress, IntPtr delay);

        [DllImport("libXtst.so.6")]
        public static extern int XTestFakeKeyEvent(IntPtr display, uint keycode, bool isPress, IntPtr delay);
        #endregion
    }
}
