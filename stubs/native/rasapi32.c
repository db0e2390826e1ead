/* Plain stand-in for the rasapi32.dll functions that the VPN module's DialerHelper calls, so that its jobs run
 * under Mono on Linux. There is no remote access service: the entries are those of a phonebook file, an INI
 * file of [entry name] sections with optional PhoneNumber=, UserName=, Password= and Domain= lines, named by
 * the RAS_PHONEBOOK environment variable when the caller gives no phonebook (as DialerHelper does). Dialing an
 * entry of that file opens a connection of this process, which RasGetConnectStatus reports as connected until
 * RasHangUp ends it; after that its handle is invalid, as on Windows. Strings are UTF-16, as the callers'
 * CharSet.Unicode structures hold them. */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define SUCCESS 0
#define ERROR_INVALID_HANDLE 6
#define ERROR_CANNOT_OPEN_PHONEBOOK 621
#define ERROR_CANNOT_FIND_PHONEBOOK_ENTRY 623
#define RASCS_Connected 0x2000
#define MAX_CONNECTIONS 64

typedef uint16_t wchar16;

#pragma pack(push, 4)
typedef struct {
    int32_t dwSize;
    wchar16 szEntryName[257];
    wchar16 szPhoneNumber[129];
    wchar16 szCallbackNumber[129];
    wchar16 szUserName[257];
    wchar16 szPassword[257];
    wchar16 szDomain[16];
    int32_t dwSubEntry;
    intptr_t dwCallbackId;
    int32_t dwIfIndex;
} RASDIALPARAMS;

typedef struct {
    int32_t type;
    uint8_t addr[16];
} RASTUNNELENDPOINT;

typedef struct {
    int32_t dwSize;
    int32_t rasconnstate;
    int32_t dwError;
    wchar16 szDeviceType[17];
    wchar16 szDeviceName[129];
    wchar16 szPhoneNumber[129];
    RASTUNNELENDPOINT localEndpoint;
    RASTUNNELENDPOINT remoteEndpoint;
    int32_t rasconnsubstate;
} RASCONNSTATUS;
#pragma pack(pop)

/* The open connections; a handle is its index plus one. */
static struct {
    int open;
    char entry[1024];
    char phoneNumber[257];
} connections[MAX_CONNECTIONS];

static void to_utf8(const wchar16 *from, char *to, size_t size)
{
    size_t n = 0;
    for (; from && *from && n + 4 < size; from++) {
        unsigned c = *from;
        if (c < 0x80) {
            to[n++] = (char)c;
        } else if (c < 0x800) {
            to[n++] = (char)(0xC0 | (c >> 6));
            to[n++] = (char)(0x80 | (c & 0x3F));
        } else {
            to[n++] = (char)(0xE0 | (c >> 12));
            to[n++] = (char)(0x80 | ((c >> 6) & 0x3F));
            to[n++] = (char)(0x80 | (c & 0x3F));
        }
    }
    to[n] = 0;
}

static void to_utf16(const char *from, wchar16 *to, size_t size)
{
    const unsigned char *s = (const unsigned char *)from;
    size_t n = 0;
    while (*s && n + 1 < size) {
        unsigned c = *s++;
        if (c >= 0xE0 && s[0] && s[1]) {
            c = ((c & 0x0F) << 12) | ((s[0] & 0x3F) << 6) | (s[1] & 0x3F);
            s += 2;
        } else if (c >= 0xC0 && s[0]) {
            c = ((c & 0x1F) << 6) | (s[0] & 0x3F);
            s += 1;
        }
        to[n++] = (wchar16)c;
    }
    to[n] = 0;
}

static char *trim(char *s)
{
    char *end;
    while (*s == ' ' || *s == '\t')
        s++;
    end = s + strlen(s);
    while (end > s && strchr(" \t\r\n", end[-1]))
        *--end = 0;
    return s;
}

/* Reads the entry's section of the phonebook; values[i] receives the value of names[i] (empty if absent). */
static int read_entry(const wchar16 *phonebook, const char *entry, const char **names, char (*values)[257], int count)
{
    char path[4096], line[1024];
    int found = 0, inEntry = 0;
    FILE *file;

    if (phonebook && *phonebook)
        to_utf8(phonebook, path, sizeof path);
    else if (getenv("RAS_PHONEBOOK"))
        snprintf(path, sizeof path, "%s", getenv("RAS_PHONEBOOK"));
    else
        return ERROR_CANNOT_OPEN_PHONEBOOK;
    if ((file = fopen(path, "r")) == NULL)
        return ERROR_CANNOT_OPEN_PHONEBOOK;

    for (int i = 0; i < count; i++)
        values[i][0] = 0;
    while (fgets(line, sizeof line, file)) {
        char *text = trim(line), *equals;
        if (*text == '[') {
            char *close = strchr(text, ']');
            if (close)
                *close = 0;
            inEntry = strcmp(trim(text + 1), entry) == 0;
            found |= inEntry;
        } else if (inEntry && (equals = strchr(text, '=')) != NULL) {
            *equals = 0;
            for (int i = 0; i < count; i++)
                if (strcmp(trim(text), names[i]) == 0)
                    snprintf(values[i], sizeof values[i], "%s", trim(equals + 1));
        }
    }
    fclose(file);
    return found ? SUCCESS : ERROR_CANNOT_FIND_PHONEBOOK_ENTRY;
}

static const char *fields[] = { "PhoneNumber", "UserName", "Password", "Domain" };

int RasGetEntryDialParams(const wchar16 *phonebook, RASDIALPARAMS *params, int32_t *hasPassword)
{
    char entry[1024], values[4][257];
    int result;

    to_utf8(params->szEntryName, entry, sizeof entry);
    if ((result = read_entry(phonebook, entry, fields, values, 4)) != SUCCESS)
        return result;
    to_utf16(values[0], params->szPhoneNumber, 129);
    to_utf16(values[1], params->szUserName, 257);
    to_utf16(values[2], params->szPassword, 257);
    to_utf16(values[3], params->szDomain, 16);
    *hasPassword = values[2][0] != 0;
    return SUCCESS;
}

int RasDial(void *extensions, const wchar16 *phonebook, const RASDIALPARAMS *params,
            int32_t notifierType, void *notifier, intptr_t *connection)
{
    char entry[1024], values[1][257];
    int result;
    (void)extensions; (void)notifierType; (void)notifier;

    *connection = 0;
    to_utf8(params->szEntryName, entry, sizeof entry);
    if ((result = read_entry(phonebook, entry, fields, values, 1)) != SUCCESS)
        return result;
    for (int i = 0; i < MAX_CONNECTIONS; i++) {
        if (!connections[i].open) {
            connections[i].open = 1;
            snprintf(connections[i].entry, sizeof connections[i].entry, "%s", entry);
            snprintf(connections[i].phoneNumber, sizeof connections[i].phoneNumber, "%s", values[0]);
            *connection = i + 1;
            return SUCCESS;
        }
    }
    return ERROR_INVALID_HANDLE;
}

static int slot(intptr_t connection)
{
    return connection >= 1 && connection <= MAX_CONNECTIONS && connections[connection - 1].open ? (int)connection - 1 : -1;
}

int RasGetConnectStatus(intptr_t connection, RASCONNSTATUS *status)
{
    int i = slot(connection);
    if (i < 0)
        return ERROR_INVALID_HANDLE;
    status->rasconnstate = RASCS_Connected;
    status->dwError = 0;
    to_utf16("vpn", status->szDeviceType, 17);
    to_utf16(connections[i].entry, status->szDeviceName, 129);
    to_utf16(connections[i].phoneNumber, status->szPhoneNumber, 129);
    return SUCCESS;
}

int RasHangUp(intptr_t connection)
{
    int i = slot(connection);
    if (i < 0)
        return ERROR_INVALID_HANDLE;
    connections[i].open = 0;
    return SUCCESS;
}
