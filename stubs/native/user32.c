/* Stand-in for the Windows desktop (user32.dll), built by stubs/start as libuser32.so, with the
 * calls that WinUtils and HotKeyManager make. There is one plain desktop: hotkey registration
 * always succeeds (the hotkey itself is a WM_HOTKEY message that only a test can send), and the
 * foreground window is the "Desktop" window of the calling process. */
#include <stdint.h>
#include <unistd.h>

int RegisterHotKey(void *hwnd, int id, unsigned modifiers, unsigned vk) { return 1; }

int UnregisterHotKey(void *hwnd, int id) { return 1; }

void *GetForegroundWindow(void) { return (void *)1; }

int GetWindowTextW(void *hwnd, uint16_t *text, int count)
{
    const char *title = "Desktop";
    int i = 0;
    for (; title[i] && i < count - 1; i++)
        text[i] = (uint16_t)title[i];
    if (count > 0)
        text[i] = 0;
    return i;
}

int GetWindowText(void *hwnd, uint16_t *text, int count) { return GetWindowTextW(hwnd, text, count); }

unsigned GetWindowThreadProcessId(void *hwnd, unsigned *processId)
{
    if (processId)
        *processId = (unsigned)getpid();
    return 1;
}
