/* Stand-in for the Windows window manager (user32.dll): the two functions that
   src/ScreenMode/ScreenModeChanger.cs imports. There is no window here; every call succeeds. */

static int active_window;

/* HWND GetActiveWindow(void): a non-null handle standing for the program's window. */
void *GetActiveWindow(void)
{
    return &active_window;
}

/* BOOL ShowWindow(HWND hWnd, int nCmdShow): reports success (nonzero). */
int ShowWindow(void *handle, int command)
{
    (void)handle;
    (void)command;
    return 1;
}
