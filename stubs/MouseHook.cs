// Stands in for WindowsHookSample.MouseHook, a global low-level mouse hook (user32
// SetWindowsHookEx). The program only switches it off at start-up, so it is a switch and no hook.
namespace SPdriver.WindowsHookSample
{
    static class MouseHook
    {
        public static bool Enabled { get; set; }
    }
}
