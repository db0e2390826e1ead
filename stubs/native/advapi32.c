/* Plain stand-in for the one advapi32.dll function that the modules call (Impersonate.LogonUser), so that an
 * AD connection works under Mono on Linux. It answers the named local user's uid as the logon token, which
 * Mono's WindowsIdentity takes as a Unix uid and impersonates. Like a LOGON32_LOGON_NEW_CREDENTIALS logon it
 * checks no password; the domain is not looked at. An unknown user fails with ERROR_LOGON_FAILURE. */
#include <errno.h>
#include <pwd.h>
#include <stdint.h>
#include <stddef.h>

#define ERROR_LOGON_FAILURE 1326

int LogonUser(const char *username, const char *domain, const char *password,
              int logonType, int logonProvider, intptr_t *token)
{
    struct passwd *user = username ? getpwnam(username) : NULL;
    (void)domain; (void)password; (void)logonType; (void)logonProvider;
    if (user == NULL) {
        *token = 0;
        errno = ERROR_LOGON_FAILURE;
        return 0;
    }
    *token = (intptr_t)user->pw_uid;
    return 1;
}
