/* Plain stand-in for the one kernel32.dll function that the modules call (Impersonate.CloseHandle on a logon
 * token). The token from the advapi32 stand-in is a uid, which holds nothing to release. */
#include <stdint.h>

int CloseHandle(intptr_t handle)
{
    (void)handle;
    return 1;
}
