/*
 * Stand-in for the Windows netapi32.dll functions 015 LeafShareContainer imports
 * (utils/NetApi32Helper.cs: the folder shares; security/Win32Helpers.cs: the Guest account).
 * There is no Windows (SMB) server and no Windows account database here:
 *  - the computer's folder shares are a table kept in a file ($LEAF_NETSHARES, else
 *    $XDG_DATA_HOME/LeafNetShares/shares, else ~/.local/share/LeafNetShares/shares; one share a
 *    line: name, path, remark, permissions, tab-separated). NetShareAdd adds one (the name must
 *    be new, NERR_DuplicateShare, and the folder must exist, NERR_UnknownDevDir), NetShareEnum
 *    (level 2) lists them, NetShareSetInfo accepts a share's permissions for a share it has
 *    (there is no server to apply them). Another computer's shares can't be listed
 *    (NERR_ServerNotStarted);
 *  - the account calls fail with ERROR_NOT_SUPPORTED.
 * The imports are CharSet.Unicode: Mono looks for "<name>W" first, then these names.
 * stubs/native.targets builds it into bin/libnetapi32.so.
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <sys/stat.h>

#define API __attribute__((visibility("default")))
typedef uint16_t wchar16;

#define NERR_Success 0
#define ERROR_ACCESS_DENIED 5
#define ERROR_NOT_SUPPORTED 50
#define NERR_ServerNotStarted 2114
#define NERR_UnknownDevDir 2116
#define NERR_DuplicateShare 2118
#define NERR_NetNameNotFound 2310
#define ERROR_INVALID_LEVEL 124
#define ERROR_NOT_ENOUGH_MEMORY 8

/* The native SHARE_INFO_2 (as 009 RallaLix.Model.utils.SHARE_INFO_2 marshals it). */
typedef struct {
    wchar16 *netname;
    uint32_t type;
    wchar16 *remark;
    uint32_t permissions;
    uint32_t max_uses;
    uint32_t current_uses;
    wchar16 *path;
    wchar16 *passwd;
} SHARE_INFO_2;

typedef struct Share { char *name, *path, *remark; int permissions; struct Share *next; } Share;

/* UTF-16 (NUL-terminated) -> UTF-8, malloc'd; NULL gives "". */
static char *from_w16(const wchar16 *w) {
    size_t n = 0;
    while (w && w[n]) n++;
    char *s = malloc(n * 3 + 1), *o = s;
    if (!s) return NULL;
    for (size_t i = 0; i < n; i++) {
        uint32_t c = w[i];
        if (c >= 0xD800 && c < 0xDC00 && i + 1 < n && w[i + 1] >= 0xDC00 && w[i + 1] < 0xE000)
            c = 0x10000 + ((c - 0xD800) << 10) + (w[++i] - 0xDC00);
        if (c < 0x80) *o++ = (char)c;
        else if (c < 0x800) { *o++ = (char)(0xC0 | c >> 6); *o++ = (char)(0x80 | (c & 0x3F)); }
        else if (c < 0x10000) { *o++ = (char)(0xE0 | c >> 12); *o++ = (char)(0x80 | (c >> 6 & 0x3F)); *o++ = (char)(0x80 | (c & 0x3F)); }
        else { *o++ = (char)(0xF0 | c >> 18); *o++ = (char)(0x80 | (c >> 12 & 0x3F)); *o++ = (char)(0x80 | (c >> 6 & 0x3F)); *o++ = (char)(0x80 | (c & 0x3F)); }
    }
    *o = 0;
    return s;
}

/* UTF-8 -> UTF-16 into out (room for the result: strlen(s) + 1 units); returns units written. */
static size_t to_w16(const char *s, wchar16 *out) {
    const unsigned char *p = (const unsigned char *)s;
    size_t o = 0;
    while (*p) {
        uint32_t c = *p++;
        int more = c >= 0xF0 ? 3 : c >= 0xE0 ? 2 : c >= 0xC0 ? 1 : 0;
        if (more) c &= 0x3F >> more;
        while (more-- > 0 && (*p & 0xC0) == 0x80) c = (c << 6) | (*p++ & 0x3F);
        if (c >= 0x10000) { c -= 0x10000; out[o++] = (wchar16)(0xD800 | c >> 10); out[o++] = (wchar16)(0xDC00 | (c & 0x3FF)); }
        else out[o++] = (wchar16)c;
    }
    out[o++] = 0;
    return o;
}

/* The table's file (its folder made); the result is static. */
static const char *table_file(void) {
    static char path[4096];
    const char *f = getenv("LEAF_NETSHARES"), *data = getenv("XDG_DATA_HOME"), *home = getenv("HOME");
    char dir[4000];
    if (f && *f) return f;
    if (data && *data) snprintf(dir, sizeof dir, "%s/LeafNetShares", data);
    else snprintf(dir, sizeof dir, "%s/.local/share/LeafNetShares", home ? home : ".");
    if (!data || !*data) {
        char parent[4000];
        snprintf(parent, sizeof parent, "%s/.local", home ? home : "."); mkdir(parent, 0755);
        snprintf(parent, sizeof parent, "%s/.local/share", home ? home : "."); mkdir(parent, 0755);
    }
    mkdir(dir, 0755);
    snprintf(path, sizeof path, "%s/shares", dir);
    return path;
}

static void shares_free(Share *s) {
    while (s) { Share *n = s->next; free(s->name); free(s->path); free(s->remark); free(s); s = n; }
}

/* The table as a list, in file order. */
static Share *shares_read(void) {
    Share *first = NULL, **last = &first;
    FILE *f = fopen(table_file(), "r");
    char line[8192];
    while (f && fgets(line, sizeof line, f)) {
        line[strcspn(line, "\r\n")] = 0;
        char *save = NULL, *name = strtok_r(line, "\t", &save), *path = strtok_r(NULL, "\t", &save);
        char *remark = strtok_r(NULL, "\t", &save), *perm = strtok_r(NULL, "\t", &save);
        if (!name || !path) continue;
        Share *s = calloc(1, sizeof *s);
        if (!s) break;
        s->name = strdup(name); s->path = strdup(path);
        s->remark = strdup(remark && strcmp(remark, "-") != 0 ? remark : "");
        s->permissions = perm ? atoi(perm) : 0;
        *last = s; last = &s->next;
    }
    if (f) fclose(f);
    return first;
}

static Share *share_find(Share *s, const char *name) {
    while (s && strcasecmp(s->name, name) != 0) s = s->next;
    return s;
}

/* Tabs and line ends can't be kept in the table. */
static void flatten(char *s) { for (; *s; s++) if (*s == '\t' || *s == '\n' || *s == '\r') *s = ' '; }

/* The local computer's shares, level 2, in one buffer for NetApiBufferFree. */
API uint32_t NetShareEnum(const wchar16 *server, uint32_t level, void **buf, uint32_t prefmaxlen,
                          uint32_t *read, uint32_t *total, uint32_t *resume)
{
    (void)prefmaxlen; (void)resume;
    *buf = 0;
    *read = *total = 0;
    if (server && *server) return NERR_ServerNotStarted;
    if (level != 2) return ERROR_INVALID_LEVEL;
    Share *list = shares_read();
    size_t n = 0, units = 0;
    for (Share *s = list; s; s = s->next, n++)
        units += strlen(s->name) + strlen(s->remark) + strlen(s->path) + 4;
    SHARE_INFO_2 *info = calloc(1, n * sizeof *info + units * sizeof(wchar16) + 1);
    if (!info) { shares_free(list); return ERROR_NOT_ENOUGH_MEMORY; }
    wchar16 *text = (wchar16 *)(info + n);
    size_t i = 0;
    for (Share *s = list; s; s = s->next, i++) {
        info[i].netname = text; text += to_w16(s->name, text);
        info[i].remark = text; text += to_w16(s->remark, text);
        info[i].path = text; text += to_w16(s->path, text);
        info[i].passwd = text; text += to_w16("", text);
        info[i].type = 0;
        info[i].permissions = (uint32_t)s->permissions;
        info[i].max_uses = (uint32_t)-1;
    }
    shares_free(list);
    *buf = info;
    *read = *total = (uint32_t)n;
    return NERR_Success;
}

/* Shares a folder of the local computer (level 2). */
API uint32_t NetShareAdd(const wchar16 *server, uint32_t level, void *buf, uint32_t *parm_err)
{
    *parm_err = 0;
    if (server && *server) return NERR_ServerNotStarted;
    if (level != 2 || !buf) return ERROR_INVALID_LEVEL;
    const SHARE_INFO_2 *info = buf;
    char *name = from_w16(info->netname), *path = from_w16(info->path), *remark = from_w16(info->remark);
    uint32_t result = NERR_Success;
    struct stat st;
    Share *list = shares_read();
    if (!name || !path || !remark) result = ERROR_NOT_ENOUGH_MEMORY;
    else if (share_find(list, name)) result = NERR_DuplicateShare;
    else if (stat(path, &st) != 0 || !S_ISDIR(st.st_mode)) result = NERR_UnknownDevDir;
    else {
        FILE *f = fopen(table_file(), "a");
        flatten(name); flatten(path); flatten(remark);
        if (!f) result = ERROR_ACCESS_DENIED;
        else { fprintf(f, "%s\t%s\t%s\t%u\n", name, path, *remark ? remark : "-", info->permissions); fclose(f); }
    }
    shares_free(list);
    free(name); free(path); free(remark);
    return result;
}

/* A share's permissions (level 1501): accepted for a share in the table. */
API uint32_t NetShareSetInfo(const wchar16 *server, const wchar16 *netname, uint32_t level, void *buf,
                             uint32_t *parm_err)
{
    (void)level; (void)buf;
    *parm_err = 0;
    if (server && *server) return NERR_ServerNotStarted;
    char *name = from_w16(netname);
    Share *list = shares_read();
    uint32_t result = name && share_find(list, name) ? NERR_Success : NERR_NetNameNotFound;
    shares_free(list);
    free(name);
    return result;
}

API uint32_t NetUserModalsGet(const wchar16 *server, uint32_t level, void **buf)
{
    *buf = 0;
    return ERROR_NOT_SUPPORTED;
}

API uint32_t NetUserGetInfo(const wchar16 *server, const wchar16 *user, uint32_t level, void **buf)
{
    *buf = 0;
    return ERROR_NOT_SUPPORTED;
}

API uint32_t NetUserSetInfo(const wchar16 *server, const wchar16 *user, uint32_t level, void *buf,
                            uint32_t *parm_err)
{
    *parm_err = 0;
    return ERROR_NOT_SUPPORTED;
}

API uint32_t NetApiBufferFree(void *buf) { free(buf); return NERR_Success; }
