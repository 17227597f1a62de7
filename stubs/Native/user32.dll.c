/*
 * Stand-in for the Windows user32.dll calls that the screen mode changer makes:
 * GetActiveWindow gives the one window's handle, ShowWindow writes the command it was
 * given to standard error and answers nonzero (the window was shown).
 * Built as libuser32.dll.so, a name that .NET on Linux probes for DllImport("user32.dll").
 */
#include <stdio.h>

static int window;

void *GetActiveWindow(void)
{
    return &window;
}

int ShowWindow(void *handleToWindow, int commandValue)
{
    fprintf(stderr, "user32: ShowWindow(%p, %d%s)\n", handleToWindow, commandValue, commandValue == 3 ? " SW_MAXIMIZE" : "");
    fflush(stderr);
    return 1;
}
