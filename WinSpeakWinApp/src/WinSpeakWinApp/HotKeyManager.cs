/*
 * Registers one system-wide Alt+Ctrl+key combination for a window through user32, and keeps the
 * window handle so the same pair can be unregistered later.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace WinSpeakWinApp;

/// <summary>
/// Registers the global Alt+Ctrl+key hotkey, id 1, whose WM_HOTKEY frmMain handles.
/// </summary>
public class HotKeyManager
{
    public const int HotKeyId = 1;
    private const uint MOD_ALT = 0x0001;
    private const uint MOD_CONTROL = 0x0002;
    private IntPtr _handle;

    [DllImport("user32.dll")]
    private static extern bool RegisterHotKey(IntPtr hWnd, int id, uint fsModifiers, uint vk);

    [DllImport("user32.dll")]
    private static extern bool UnregisterHotKey(IntPtr hWnd, int id);

    public void RegisterHotKey(IntPtr handle, Keys key)
    {
        // Stored before registering, so UnregisterHotKey targets this window even when
        // registration failed.
        _handle = handle;
        // Fails when another program already holds the combination; the failure is only traced.
        if (!RegisterHotKey(handle, HotKeyId, MOD_ALT | MOD_CONTROL, (uint)key))
            WinUtils.TraceError($"Cannot register the hotkey Alt + Ctrl + {key}", this);
    }

    public void UnregisterHotKey()
    {
        UnregisterHotKey(_handle, HotKeyId);
    }
}
