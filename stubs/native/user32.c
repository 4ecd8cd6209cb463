/* Stand-in for the Win32 user32 SendInput that InputLan imports. Mono loads it as libuser32.so
 * from the exe's folder. Each keyboard event is sent through XTest to the X display ($DISPLAY),
 * where it reaches the focused window. As on Windows, a cbSize other than the size of INPUT is
 * refused with 0. INPUT has the Win32 layout, dwExtraInfo pointer-sized. */
#include <stdint.h>
#include <X11/Xlib.h>
#include <X11/keysym.h>
#include <X11/extensions/XTest.h>

typedef struct
{
    int type;
    union
    {
        struct { int dx, dy, mouseData, dwFlags, time; uintptr_t dwExtraInfo; } mi;
        struct { short wVk, wScan; int dwFlags, time; uintptr_t dwExtraInfo; } ki;
        struct { int uMsg; short wParamL, wParamH; } hi;
    } u;
} INPUT;

#define INPUT_KEYBOARD 1
#define KEYEVENTF_KEYUP 2

/* Windows virtual-key codes that have no letter or digit of their own. */
static const struct { int vk; KeySym sym; } keys[] = {
    {0x08, XK_BackSpace}, {0x09, XK_Tab}, {0x0D, XK_Return}, {0x10, XK_Shift_L}, {0x11, XK_Control_L},
    {0x12, XK_Alt_L}, {0x14, XK_Caps_Lock}, {0x1B, XK_Escape}, {0x20, XK_space}, {0x21, XK_Page_Up},
    {0x22, XK_Page_Down}, {0x23, XK_End}, {0x24, XK_Home}, {0x25, XK_Left}, {0x26, XK_Up},
    {0x27, XK_Right}, {0x28, XK_Down}, {0x2D, XK_Insert}, {0x2E, XK_Delete},
};

static KeySym keysym_of(int vk)
{
    unsigned i;
    if ((vk >= '0' && vk <= '9') || (vk >= 'A' && vk <= 'Z'))
        return vk >= 'A' ? XK_a + (vk - 'A') : XK_0 + (vk - '0');
    if (vk >= 0x70 && vk <= 0x7B)
        return XK_F1 + (vk - 0x70);
    for (i = 0; i < sizeof keys / sizeof keys[0]; i++)
        if (keys[i].vk == vk)
            return keys[i].sym;
    return NoSymbol;
}

unsigned int SendInput(unsigned int nInputs, INPUT *pInputs, int cbSize)
{
    static Display *display;
    unsigned int i, sent = 0;
    if (cbSize != (int)sizeof(INPUT) || (!display && !(display = XOpenDisplay(NULL))))
        return 0;
    for (i = 0; i < nInputs; i++)
    {
        KeyCode code;
        if (pInputs[i].type != INPUT_KEYBOARD || !(code = XKeysymToKeycode(display, keysym_of(pInputs[i].u.ki.wVk & 0xFF))))
            continue;
        XTestFakeKeyEvent(display, code, !(pInputs[i].u.ki.dwFlags & KEYEVENTF_KEYUP), CurrentTime);
        sent++;
    }
    XFlush(display);
    return sent;
}
