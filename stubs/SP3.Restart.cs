// Stands in for Windows' Application.Restart: Mono's Restart first closes every open form with
// WM_CLOSE, which is the main window's exit path, then starts the new instance; Windows' starts it
// without closing the main window. The main window declines that close, so the restart goes on as
// on Windows and the caller's Process.Kill ends this instance.
using System.Windows.Forms;

namespace SPdriver
{
    public partial class SP3
    {
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            e.Cancel = e.CloseReason == CloseReason.ApplicationExitCall;
            base.OnFormClosing(e);
        }
    }
}
