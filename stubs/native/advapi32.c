/*
 * Stand-in for the Windows advapi32.dll functions RallaLix.Model imports (009
 * utils/Win32API.cs and utils/Win32API.Services.cs): the registry calls NetCfg makes on the key
 * handle INetCfgComponent.OpenParamKey gives, and the Service Control Manager calls of 004's
 * ServiceControlManager. There is no Windows registry key handle and no Service Control
 * Manager here, so every call fails: OpenSCManager with RPC_S_SERVER_UNAVAILABLE (no manager
 * to reach), the others with ERROR_INVALID_HANDLE (no handle can have been opened). The
 * service calls report the error through errno, which Mono on Linux hands to
 * Marshal.GetLastWin32Error (their imports have SetLastError = true); the registry calls
 * return it. The CharSet.Unicode imports are looked up by Mono as "<name>W" first and get
 * UTF-16 strings.
 * stubs/native.targets builds it into bin/libadvapi32.so.
 */
#include <errno.h>
#include <stdint.h>

#define API __attribute__((visibility("default")))
typedef int BOOL;
typedef uint16_t wchar16;

#define ERROR_INVALID_HANDLE 6
#define RPC_S_SERVER_UNAVAILABLE 1722

API int32_t RegSetValueExW(void *key, const wchar16 *name, uint32_t reserved, uint32_t type,
                           const void *data, uint32_t size)
{
    return ERROR_INVALID_HANDLE;
}

API int32_t RegCloseKey(void *key) { return ERROR_INVALID_HANDLE; }

API void *OpenSCManagerW(const wchar16 *machine, const wchar16 *database, uint32_t access)
{
    errno = RPC_S_SERVER_UNAVAILABLE;
    return 0;
}

API void *OpenServiceW(void *manager, const wchar16 *name, uint32_t access)
{
    errno = ERROR_INVALID_HANDLE;
    return 0;
}

API BOOL QueryServiceConfig2W(void *service, uint32_t level, void *buffer, uint32_t size, uint32_t *needed)
{
    errno = ERROR_INVALID_HANDLE;
    return 0;
}

API BOOL ChangeServiceConfig2W(void *service, uint32_t level, void *info)
{
    errno = ERROR_INVALID_HANDLE;
    return 0;
}

API BOOL ChangeServiceConfigW(void *service, uint32_t type, uint32_t start, uint32_t error_control,
                              const wchar16 *path, const wchar16 *group, uint32_t *tag,
                              const wchar16 *dependencies, const wchar16 *account,
                              const wchar16 *password, const wchar16 *display_name)
{
    errno = ERROR_INVALID_HANDLE;
    return 0;
}

API BOOL CloseServiceHandle(void *handle)
{
    errno = ERROR_INVALID_HANDLE;
    return 0;
}

/* 015 (Leaf.System.Utils.Win32Helpers, LeafShareContainer.utils.NetApi32Helper): there is no
 * Windows local security policy and no Windows file security here. LsaOpenPolicy fails with
 * STATUS_NOT_SUPPORTED and GetNamedSecurityInfo with ERROR_NOT_SUPPORTED, so the account rights
 * and the folder's permissions are left as they are. */
#define ERROR_NOT_SUPPORTED 50
#define STATUS_NOT_SUPPORTED 0xC00000BBu

API uint32_t LsaOpenPolicy(void *system_name, void *attributes, uint32_t access, void **policy)
{
    *policy = 0;
    return STATUS_NOT_SUPPORTED;
}

API uint32_t GetNamedSecurityInfoW(const wchar16 *name, int type, uint32_t info, void **owner,
                                   void **group, void **dacl, void **sacl, void **descriptor)
{
    *owner = *group = *dacl = *sacl = *descriptor = 0;
    return ERROR_NOT_SUPPORTED;
}
