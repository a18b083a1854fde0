/*
 * Stand-in for the Windows mpr.dll functions RallaLix.Model imports (009 utils/Win32API.cs,
 * used by WNetConnector to connect to and drop a Windows (SMB) network share). There is no
 * Windows network provider here, so both fail with ERROR_NO_NETWORK. They are declared
 * CharSet.Unicode: Mono looks for the "W" names first and passes UTF-16 strings.
 * stubs/native.targets builds it into bin/libmpr.so.
 */
#include <stdint.h>

#define API __attribute__((visibility("default")))
typedef int BOOL;

#define ERROR_NO_NETWORK 1222

API uint32_t WNetAddConnection3W(void *hwnd, void *resource, const uint16_t *password,
                                 const uint16_t *user, uint32_t flags)
{
    return ERROR_NO_NETWORK;
}

API uint32_t WNetCancelConnection2W(const uint16_t *name, uint32_t flags, BOOL force)
{
    return ERROR_NO_NETWORK;
}
