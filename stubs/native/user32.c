/* Stand-in for the Windows desktop (user32.dll), built by stubs/start as libuser32.so, with the
 * calls that WinUtils and HotKeyManager make. There is one plain desktop: hotkey registration
 * always succeeds, and on the X display (DISPLAY) a listener thread grabs the key and, each time
 * it is pressed, posts WM_HOTKEY to the registered window through Mono's Windows Forms message
 * queue (without a display it listens to nothing). The foreground window is the "Desktop" window
 * of the calling process. */
#include <X11/Xlib.h>
#include <poll.h>
#include <pthread.h>
#include <stdint.h>
#include <stdlib.h>
#include <unistd.h>

/* One listener a process: RegisterHotKey points it at the latest window, id and key. */
static pthread_mutex_t hotkey_lock = PTHREAD_MUTEX_INITIALIZER;
static Window hotkey_window;
static int hotkey_id, hotkey_wake[2] = { -1, -1 };
static unsigned hotkey_modifiers, hotkey_vk;
static Display *listener_display;
static int (*previous_error_handler)(Display *, XErrorEvent *);

/* A grab that another process holds already must not end the program. */
static int ignore_listener_errors(Display *display, XErrorEvent *error)
{
    if (display == listener_display || !previous_error_handler)
        return 0;
    return previous_error_handler(display, error);
}

/* The key with and without Caps Lock and Num Lock, so neither stops it. */
static void grab(Display *display, KeyCode code, unsigned mask, int on)
{
    static const unsigned locks[] = { 0, LockMask, Mod2Mask, LockMask | Mod2Mask };
    for (int i = 0; code && i < 4; i++)
        if (on)
            XGrabKey(display, code, mask | locks[i], DefaultRootWindow(display), False, GrabModeAsync, GrabModeAsync);
        else
            XUngrabKey(display, code, mask | locks[i], DefaultRootWindow(display));
}

static void *listen_hotkey(void *unused)
{
    Display *display = listener_display;
    Atom post = XInternAtom(display, "_SWF_PostMessageAtom", False);
    KeyCode grabbed = 0;
    unsigned grabbed_mask = 0;
    for (;;) {
        pthread_mutex_lock(&hotkey_lock);
        /* vk is the Keys value: for letters and digits the ASCII code of the key. */
        int letter = hotkey_vk >= 'A' && hotkey_vk <= 'Z', digit = hotkey_vk >= '0' && hotkey_vk <= '9';
        char name[2] = { (char)(letter ? hotkey_vk + 32 : hotkey_vk), 0 };
        KeySym symbol = hotkey_window && (letter || digit) ? XStringToKeysym(name) : NoSymbol;
        KeyCode code = symbol == NoSymbol ? 0 : XKeysymToKeycode(display, symbol);
        unsigned mask = (hotkey_modifiers & 1 ? Mod1Mask : 0) | (hotkey_modifiers & 2 ? ControlMask : 0);
        pthread_mutex_unlock(&hotkey_lock);
        if (code != grabbed || mask != grabbed_mask) {
            grab(display, grabbed, grabbed_mask, 0);
            grab(display, code, mask, 1);
            grabbed = code;
            grabbed_mask = mask;
        }
        XFlush(display);
        while (XPending(display)) {
            XEvent event;
            XNextEvent(display, &event);
            pthread_mutex_lock(&hotkey_lock);
            if (event.type == KeyPress && hotkey_window) {
                XEvent message = { 0 };
                message.xclient.type = ClientMessage;
                message.xclient.window = hotkey_window;
                message.xclient.message_type = post;
                message.xclient.format = 32;
                message.xclient.data.l[0] = (long)hotkey_window;
                message.xclient.data.l[1] = 0x0312; /* WM_HOTKEY */
                message.xclient.data.l[2] = hotkey_id;
                XSendEvent(display, hotkey_window, False, 0, &message);
                XFlush(display);
            }
            pthread_mutex_unlock(&hotkey_lock);
        }
        struct pollfd waits[] = { { ConnectionNumber(display), POLLIN }, { hotkey_wake[0], POLLIN } };
        poll(waits, 2, -1);
        char byte;
        if (waits[1].revents & POLLIN)
            read(hotkey_wake[0], &byte, 1);
    }
    return unused;
}

static void set_hotkey(void *hwnd, int id, unsigned modifiers, unsigned vk)
{
    pthread_mutex_lock(&hotkey_lock);
    hotkey_window = (Window)hwnd;
    hotkey_id = id;
    hotkey_modifiers = modifiers;
    hotkey_vk = vk;
    if (hotkey_wake[1] < 0 && getenv("DISPLAY") && (listener_display = XOpenDisplay(NULL)) && pipe(hotkey_wake) == 0) {
        previous_error_handler = XSetErrorHandler(ignore_listener_errors);
        pthread_t thread;
        pthread_create(&thread, NULL, listen_hotkey, NULL);
        pthread_detach(thread);
    }
    if (hotkey_wake[1] >= 0)
        write(hotkey_wake[1], "", 1);
    pthread_mutex_unlock(&hotkey_lock);
}

int RegisterHotKey(void *hwnd, int id, unsigned modifiers, unsigned vk)
{
    set_hotkey(hwnd, id, modifiers, vk);
    return 1;
}

int UnregisterHotKey(void *hwnd, int id)
{
    pthread_mutex_lock(&hotkey_lock);
    int registered = (Window)hwnd == hotkey_window && id == hotkey_id;
    pthread_mutex_unlock(&hotkey_lock);
    if (registered)
        set_hotkey(NULL, 0, 0, 0);
    return 1;
}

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
