using System;

namespace Gallefen.Apps
{
    /// <summary>
    /// The modifier flags RegisterHotKey takes (Win32 MOD_*).
    /// </summary>
    [Flags]
    public enum HotKeyModifiers
    {
        Alt = 1,
        Control = 2,
        Shift = 4,
        Win = 8
    }

    /// <summary>
    /// Run by Hotkey.Process when its hotkey is pressed.
    /// </summary>
    public delegate void HotKeyCallback();
}
