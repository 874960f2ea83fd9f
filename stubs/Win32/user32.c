/* Stand-in for the Windows user32 library's system-menu calls, which the batch-print controller's
   progress window makes through DllImport (GetSystemMenu, EnableMenuItem). Windows here have no
   system menu: there is no menu to get, and EnableMenuItem answers -1, "no such menu item". */
void *GetSystemMenu(void *hWnd, int bRevert)
{
    (void)hWnd; (void)bRevert;
    return 0;
}

int EnableMenuItem(void *hMenu, int uIDEnableItem, int uEnable)
{
    (void)hMenu; (void)uIDEnableItem; (void)uEnable;
    return -1;
}
