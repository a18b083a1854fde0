/*
 * Stand-in for the Windows netapi32.dll functions 015 LeafShareContainer imports
 * (utils/NetApi32Helper.cs: the folder shares; security/Win32Helpers.cs: the Guest account).
 * There are no Windows (SMB) shares and no Windows account database here: the share calls fail
 * with NERR_ServerNotStarted (no Server service, so no share is listed and none can be made),
 * the account calls with ERROR_NOT_SUPPORTED; no buffer is ever handed out. The imports are
 * CharSet.Unicode: Mono looks for "<name>W" first, then these names.
 * stubs/native.targets builds it into bin/libnetapi32.so.
 */
#include <stdint.h>

#define API __attribute__((visibility("default")))
typedef uint16_t wchar16;

#define NERR_Success 0
#define ERROR_NOT_SUPPORTED 50
#define NERR_ServerNotStarted 2114

API uint32_t NetShareEnum(const wchar16 *server, uint32_t level, void **buf, uint32_t prefmaxlen,
                          uint32_t *read, uint32_t *total, uint32_t *resume)
{
    *buf = 0;
    *read = *total = 0;
    return NERR_ServerNotStarted;
}

API uint32_t NetShareAdd(const wchar16 *server, uint32_t level, void *buf, uint32_t *parm_err)
{
    *parm_err = 0;
    return NERR_ServerNotStarted;
}

API uint32_t NetShareSetInfo(const wchar16 *server, const wchar16 *netname, uint32_t level, void *buf,
                             uint32_t *parm_err)
{
    *parm_err = 0;
    return NERR_ServerNotStarted;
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

API uint32_t NetApiBufferFree(void *buf) { return NERR_Success; }
