/* Stand-in for the two Windows calls (user32.dll) that MelsaVo.Localizator makes: FindWindow and SetWindowText.
   Built with cc into libuser32.dll.so beside the program, where .NET finds it for DllImport("user32.dll").
   The game declares both with CharSet.Unicode, so strings arrive as UTF-16. */
#include <stdint.h>
#include <stdio.h>

typedef uint16_t char16;

/* The game's one window. */
void *FindWindow(const char16 *className, const char16 *windowName)
{
    (void)className;
    (void)windowName;
    return (void *)(intptr_t)1;
}

void *FindWindowW(const char16 *className, const char16 *windowName) { return FindWindow(className, windowName); }

/* Writes one UTF-16 string to stdout as UTF-8. */
static void put_utf8(const char16 *s)
{
    while (s && *s) {
        uint32_t c = *s++;
        if (c >= 0xD800 && c < 0xDC00 && *s >= 0xDC00 && *s < 0xE000) c = 0x10000 + ((c - 0xD800) << 10) + (*s++ - 0xDC00);
        if (c < 0x80) putchar((int)c);
        else if (c < 0x800) { putchar(0xC0 | (c >> 6)); putchar(0x80 | (c & 0x3F)); }
        else if (c < 0x10000) { putchar(0xE0 | (c >> 12)); putchar(0x80 | ((c >> 6) & 0x3F)); putchar(0x80 | (c & 0x3F)); }
        else { putchar(0xF0 | (c >> 18)); putchar(0x80 | ((c >> 12) & 0x3F)); putchar(0x80 | ((c >> 6) & 0x3F)); putchar(0x80 | (c & 0x3F)); }
    }
}

/* Prints the new title; returns TRUE. */
int SetWindowText(void *window, const char16 *title)
{
    (void)window;
    fputs("Window title: ", stdout);
    put_utf8(title);
    putchar('\n');
    fflush(stdout);
    return 1;
}

int SetWindowTextW(void *window, const char16 *title) { return SetWindowText(window, title); }
