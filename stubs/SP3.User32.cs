// Stands in for SP3's own user32 imports (FindWindow, SetWindowPos, SystemParametersInfo): the
// windows are the program's own forms, and FindWindow (Win32Api's) also finds other programs'.
using System;
using System.Windows.Forms;

namespace SPdriver
{
    public partial class SP3
    {
        #region user32
        static IntPtr FindWindow(string lpClassName, string lpWindowName)
        {
            return Win32Api.FindWindow(lpClassName, lpWindowName);
        }

        /// <summary>
        /// Moves and sizes the form with that handle; SWP_SHOWWINDOW (0x0040) also shows it, and
        /// HWND_TOP (0) raises it.
        /// </summary>
        static bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int X, int Y, int cx, int cy, int uFlags)
        {
            Control window = Control.FromHandle(hWnd);
            if (window == null)
            {
                return false;
            }
            window.SetBounds(X, Y, cx, cy);
            if ((uFlags & 0x0040) != 0)
            {
                window.Show();
            }
            if (hWndInsertAfter == IntPtr.Zero)
            {
                window.BringToFront();
            }
            return true;
        }

        /// <summary>
        /// X has no system double-click area to set here; the call succeeds and changes nothing.
        /// </summary>
        static bool SystemParametersInfo(SPI uiAction, uint uiParam, string pvParam, SPIF fWinIni)
        {
            return true;
        }
        #endregion
    }
}
