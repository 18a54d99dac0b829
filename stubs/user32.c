/* Stand-in for user32's hotkey calls, which Mono does not have: both answer success. The
   WM_HOTKEY message itself comes from Windows; here a try or a test posts it to the window. */
int RegisterHotKey(void *hWnd, int id, unsigned int fsModifiers, unsigned int vk) { return 1; }
int UnregisterHotKey(void *hWnd, int id) { return 1; }
