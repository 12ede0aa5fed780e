namespace SPdriver
{
    /// <summary>
    /// Hotkey ids handled by WM_HOTKEY: OnOff (Ctrl+Q) shows or hides the main window,
    /// Disable toggles engineering mode.
    /// </summary>
    public enum HotKeyID
    {
        OnOff = 111,
        Disable = 112
    }
}
