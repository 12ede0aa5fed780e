// Stands in for user32.dll: FindWindow, SendMessage, PostMessage, SendInput, keybd_event and
// GetSystemMetrics. The windows are the program's own forms (message boxes included), whose
// WndProc gets the messages, then other programs' windows on the X display (XWindows.cs); mouse
// and keyboard input go to the X display through XTest.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace SPdriver
{
    public static partial class Win32Api
    {
        #region Windows and messages
        /// <summary>
        /// The program's windows take WM_COPYDATA from other programs from the first user32 call on.
        /// </summary>
        static Win32Api()
        {
            XWindows.Listen();
        }

        /// <summary>
        /// The first open form whose title matches windowName, ignoring case as user32 does;
        /// hidden forms count. Else the window of another program with that title, if any. The
        /// class name is not compared.
        /// </summary>
        public static IntPtr FindWindow(string className, string windowName)
        {
            foreach (Form form in OpenWindows())
            {
                if (form.IsHandleCreated && string.Equals(form.Text, windowName, StringComparison.OrdinalIgnoreCase))
                {
                    return form.Handle;
                }
            }
            return XWindows.Find(windowName);
        }

        /// <summary>
        /// Runs the window's WndProc with the message and returns its result; synchronous, on the
        /// window's UI thread. Another program's window gets it queued, and 0 comes back, as it
        /// does for IntPtr.Zero.
        /// </summary>
        public static IntPtr SendMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam)
        {
            Control window = Control.FromHandle(hWnd);
            if (window == null)
            {
                XWindows.Post(hWnd, (int)msg, wParam, lParam);
                return IntPtr.Zero;
            }
            Message m = Message.Create(hWnd, (int)msg, wParam, lParam);
            if (window.InvokeRequired)
            {
                return (IntPtr)window.Invoke(new Func<IntPtr>(() => XWindows.CallWndProc(window, m)));
            }
            return XWindows.CallWndProc(window, m);
        }

        /// <summary>
        /// WM_COPYDATA: lParam points to a copy of the structure while the window handles it.
        /// Another program's window gets a copy of the bytes (see XWindows.SendCopyData).
        /// </summary>
        public static int SendMessage(IntPtr hWnd, int msg, int wParam, ref COPYDATASTRUCT lParam)
        {
            if (Control.FromHandle(hWnd) == null)
            {
                XWindows.SendCopyData(hWnd, lParam);
                return 0;
            }
            IntPtr data = Marshal.AllocHGlobal(Marshal.SizeOf(lParam));
            Marshal.StructureToPtr(lParam, data, false);
            IntPtr result = SendMessage(hWnd, (uint)msg, (IntPtr)wParam, data);
            Marshal.FreeHGlobal(data);
            return result.ToInt32();
        }

        /// <summary>
        /// Queues the message for the window, of this program or another, and returns at once;
        /// false for IntPtr.Zero.
        /// </summary>
        public static bool PostMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam)
        {
            if (Control.FromHandle(hWnd) == null)
            {
                return XWindows.Post(hWnd, msg, wParam, lParam);
            }
            DeliverMessage(hWnd, msg, wParam, lParam);
            return true;
        }

        /// <summary>
        /// Runs that window's WndProc with the message on its UI thread, asynchronously.
        /// IntPtr.Zero means every top-level open form.
        /// </summary>
        internal static void DeliverMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam)
        {
            if (hWnd != IntPtr.Zero)
            {
                Control window = Control.FromHandle(hWnd);
                if (window != null)
                {
                    PostWndProc(window, Message.Create(hWnd, msg, wParam, lParam));
                }
                return;
            }
            foreach (Form form in OpenWindows())
            {
                if (form.TopLevel && form.IsHandleCreated)
                {
                    PostWndProc(form, Message.Create(form.Handle, msg, wParam, lParam));
                }
            }
        }

        static void PostWndProc(Control window, Message m)
        {
            window.BeginInvoke((MethodInvoker)delegate
            {
                // A message to a window destroyed meanwhile is dropped.
                if (!window.IsDisposed)
                {
                    XWindows.CallWndProc(window, m);
                }
            });
        }

        /// <summary>
        /// A copy of Application.OpenForms, readable from any thread while the UI thread opens and
        /// closes forms.
        /// </summary>
        static List<Form> OpenWindows()
        {
            FormCollection open = Application.OpenForms;
            List<Form> forms = new List<Form>();
            for (int i = 0; i < open.Count; i++)
            {
                try
                {
                    forms.Add(open[i]);
                }
                catch (ArgumentOutOfRangeException)
                {
                }
            }
            return forms;
        }
        #endregion

        #region Input
        /// <summary>
        /// Performs the mouse inputs on the X pointer: MOUSEEVENTF_MOVE (0x0001) by dx/dy pixels,
        /// or with ABSOLUTE (0x8000) to dx/dy normalised 0..65535 over the primary screen, then
        /// LEFTDOWN 0x0002, LEFTUP 0x0004, RIGHTDOWN 0x0008, RIGHTUP 0x0010. Returns how many
        /// inputs were performed.
        /// </summary>
        public static uint SendInput(uint nInputs, INPUT[] inputs, int cbSize)
        {
            Rectangle screen = Screen.PrimaryScreen.Bounds;
            uint sent = 0;
            lock (X11.Sync)
            {
                IntPtr display = X11.Display;
                for (int i = 0; i < nInputs; i++)
                {
                    if (inputs[i].type != (int)InputType.INPUT_MOUSE)
                    {
                        continue;
                    }
                    MOUSEINPUT mi = inputs[i].mi;
                    if ((mi.dwFlags & 0x8001) == 0x8001)
                    {
                        int x = screen.X + (int)((long)mi.dx * screen.Width / 65536);
                        int y = screen.Y + (int)((long)mi.dy * screen.Height / 65536);
                        X11.XTestFakeMotionEvent(display, -1, x, y, IntPtr.Zero);
                    }
                    else if ((mi.dwFlags & 0x0001) != 0)
                    {
                        X11.XTestFakeRelativeMotionEvent(display, mi.dx, mi.dy, IntPtr.Zero);
                    }
                    // X buttons: 1 left, 3 right.
                    if ((mi.dwFlags & 0x0002) != 0) X11.XTestFakeButtonEvent(display, 1, true, IntPtr.Zero);
                    if ((mi.dwFlags & 0x0004) != 0) X11.XTestFakeButtonEvent(display, 1, false, IntPtr.Zero);
                    if ((mi.dwFlags & 0x0008) != 0) X11.XTestFakeButtonEvent(display, 3, true, IntPtr.Zero);
                    if ((mi.dwFlags & 0x0010) != 0) X11.XTestFakeButtonEvent(display, 3, false, IntPtr.Zero);
                    sent++;
                }
                X11.XFlush(display);
            }
            return sent;
        }

        /// <summary>
        /// Presses (or with KEYEVENTF_KEYUP, 0x2, releases) the key on the X keyboard. Keys
        /// without an X mapping (see X11.KeycodeOf) do nothing.
        /// </summary>
        public static void keybd_event(byte vk, byte scan, uint flags, uint extraInfo)
        {
            lock (X11.Sync)
            {
                int keycode = X11.KeycodeOf(vk);
                if (keycode != 0)
                {
                    X11.XTestFakeKeyEvent(X11.Display, (uint)keycode, (flags & 0x2) == 0, IntPtr.Zero);
                    X11.XFlush(X11.Display);
                }
            }
        }
        #endregion

        #region System metrics
        /// <summary>
        /// SM_DIGITIZER (94): NID_READY | NID_MULTI_INPUT | NID_INTEGRATED_TOUCH (0xC1) while the
        /// camera is attached, else 0. No other index is asked.
        /// </summary>
        public static int GetSystemMetrics(int index)
        {
            return index == 94 && SimCamera.Present ? 0xC1 : 0;
        }
        #endregion
    }
}
