// Stands in for user32's windows and messages between programs. A window of another program on
// the same X display is found by its title (the X window name that Mono gives a form), and a
// message to it goes as the X client message with which Mono's X11 driver posts window messages
// (_SWF_PostMessageAtom): that program's Mono queues it for the window's WndProc. WM_COPYDATA's
// bytes go first into a property of the window, and a message filter in the receiving program
// hands the WndProc a COPYDATASTRUCT of its own over them. Built into the driver and into the
// stand-in program (stubs/StandIn).
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

namespace SPdriver
{
    internal static class XWindows
    {
        const int WM_COPYDATA = 0x004A;
        const string CopyDataProperty = "SPDRIVER_COPYDATA";

        #region Finding
        /// <summary>
        /// The first top-level X window of another program titled windowName, ignoring case: its
        /// first child, Mono's client window, which is the form's Handle in its program.
        /// IntPtr.Zero when none is.
        /// </summary>
        public static IntPtr Find(string windowName)
        {
            lock (X11.Sync)
            {
                IntPtr display = X11.Display;
                IntPtr found = IntPtr.Zero;
                foreach (IntPtr top in Children(display, X11.XDefaultRootWindow(display)))
                {
                    IntPtr name;
                    if (found == IntPtr.Zero && X11.XFetchName(display, top, out name) != 0)
                    {
                        if (string.Equals(Marshal.PtrToStringAnsi(name), windowName, StringComparison.OrdinalIgnoreCase))
                        {
                            IntPtr[] inner = Children(display, top);
                            found = inner.Length > 0 ? inner[0] : top;
                            if (Own(found))
                            {
                                found = IntPtr.Zero;
                            }
                        }
                        X11.XFree(name);
                    }
                }
                return found;
            }
        }

        static readonly MethodInfo hwndOf = typeof(Control).Assembly.GetType("System.Windows.Forms.Hwnd").GetMethod("ObjectFromHandle", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);

        /// <summary>
        /// Whether the X window is one of this program's: Mono's X11 driver still knows it, as it
        /// knows a closed form's window until the X server has destroyed it (which user32 does
        /// before MessageBox.Show returns).
        /// </summary>
        static bool Own(IntPtr window)
        {
            return hwndOf.Invoke(null, new object[] { window }) != null;
        }

        static IntPtr[] Children(IntPtr display, IntPtr window)
        {
            IntPtr root, parent, children;
            int count;
            X11.XQueryTree(display, window, out root, out parent, out children, out count);
            IntPtr[] list = new IntPtr[count];
            if (count > 0)
            {
                Marshal.Copy(children, list, 0, count);
                X11.XFree(children);
            }
            return list;
        }
        #endregion

        #region Sending
        /// <summary>
        /// Queues the message for that window of another program and returns at once; false for
        /// IntPtr.Zero (to X, window 0 would be the one under the pointer).
        /// </summary>
        public static bool Post(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam)
        {
            if (hWnd == IntPtr.Zero)
            {
                return false;
            }
            lock (X11.Sync)
            {
                X11.XClientMessageEvent e = new X11.XClientMessageEvent();
                e.type = X11.ClientMessage;
                e.window = hWnd;
                e.message_type = X11.XInternAtom(X11.Display, "_SWF_PostMessageAtom", false);
                e.format = 32;
                e.ptr1 = hWnd;
                e.ptr2 = (IntPtr)msg;
                e.ptr3 = wParam;
                e.ptr4 = lParam;
                X11.XSendEvent(X11.Display, hWnd, false, IntPtr.Zero, ref e);
                X11.XFlush(X11.Display);
            }
            return true;
        }

        /// <summary>
        /// WM_COPYDATA: the bytes go into the window's property and dwData as lParam. Like user32's
        /// SendMessage it returns when the window has the message: when its program has taken the
        /// bytes (at most a second), so the next message finds the property free.
        /// </summary>
        public static void SendCopyData(IntPtr hWnd, COPYDATASTRUCT data)
        {
            if (hWnd == IntPtr.Zero)
            {
                return;
            }
            byte[] bytes = new byte[data.cbData];
            Marshal.Copy(data.lpData, bytes, 0, bytes.Length);
            lock (X11.Sync)
            {
                IntPtr property = X11.XInternAtom(X11.Display, CopyDataProperty, false);
                X11.XChangeProperty(X11.Display, hWnd, property, (IntPtr)X11.XA_STRING, 8, 0, bytes, bytes.Length);
            }
            Post(hWnd, WM_COPYDATA, IntPtr.Zero, data.dwData);
            DateTime end = DateTime.Now.AddSeconds(1);
            while (Bytes(hWnd, false) != null && DateTime.Now < end)
            {
                Thread.Sleep(1);
            }
        }

        /// <summary>
        /// The bytes in the window's WM_COPYDATA property, deleted with take; null when there are none.
        /// </summary>
        static byte[] Bytes(IntPtr hWnd, bool take)
        {
            lock (X11.Sync)
            {
                IntPtr property = X11.XInternAtom(X11.Display, CopyDataProperty, false);
                IntPtr type, count, after, data;
                int format;
                X11.XGetWindowProperty(X11.Display, hWnd, property, IntPtr.Zero, (IntPtr)0x100000, take, IntPtr.Zero, out type, out format, out count, out after, out data);
                byte[] bytes = null;
                if (type != IntPtr.Zero)
                {
                    bytes = new byte[(int)count];
                    Marshal.Copy(data, bytes, 0, bytes.Length);
                }
                if (data != IntPtr.Zero)
                {
                    X11.XFree(data);
                }
                return bytes;
            }
        }
        #endregion

        #region Receiving
        static readonly MethodInfo controlWndProc = typeof(Control).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic);

        /// <summary>
        /// From now on this program's windows take WM_COPYDATA from other programs.
        /// </summary>
        public static void Listen()
        {
            Application.AddMessageFilter(new CopyDataFilter());
        }

        class CopyDataFilter : IMessageFilter
        {
            /// <summary>
            /// A WM_COPYDATA from the message loop comes from another program (this program's own
            /// go to the WndProc directly). The WndProc gets it with lParam pointing at a
            /// COPYDATASTRUCT over the property's bytes, freed after it returns.
            /// </summary>
            public bool PreFilterMessage(ref Message m)
            {
                Control window = Control.FromHandle(m.HWnd);
                if (m.Msg != WM_COPYDATA || window == null)
                {
                    return false;
                }
                byte[] bytes = Bytes(m.HWnd, true) ?? new byte[0];
                COPYDATASTRUCT data = new COPYDATASTRUCT();
                data.dwData = m.LParam;
                data.cbData = bytes.Length;
                data.lpData = Marshal.AllocHGlobal(bytes.Length);
                Marshal.Copy(bytes, 0, data.lpData, bytes.Length);
                IntPtr lParam = Marshal.AllocHGlobal(Marshal.SizeOf(data));
                Marshal.StructureToPtr(data, lParam, false);
                CallWndProc(window, Message.Create(m.HWnd, m.Msg, m.WParam, lParam));
                Marshal.FreeHGlobal(lParam);
                Marshal.FreeHGlobal(data.lpData);
                return true;
            }
        }

        /// <summary>
        /// Runs the window's WndProc with the message on this thread and returns its result.
        /// </summary>
        public static IntPtr CallWndProc(Control window, Message m)
        {
            object[] args = { m };
            controlWndProc.Invoke(window, args);
            return ((Message)args[0]).Result;
        }
        #endregion
    }
}
