/* Stand-in for the two window calls of Windows' user32 that the add-in makes: there is no
   window manager to ask, so there is no foreground window and none can be raised. */
#include <stdint.h>

void *GetForegroundWindow(void) { return 0; }

int SetForegroundWindow(void *hWnd) { (void)hWnd; return 0; }
