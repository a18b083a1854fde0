/*
 * Stand-in for MiniDumpWriteDump of the Windows dbghelp.dll, which RallaLix.Model's MiniDump
 * (009 utils/MiniDump.cs, through utils/Win32API.cs) calls to write a crash dump. No Windows
 * minidump can be made of a Mono process on Linux, so it writes nothing and fails: FALSE with
 * last error ERROR_NOT_SUPPORTED (the import has SetLastError = true, and Mono on Linux hands
 * errno to Marshal.GetLastWin32Error).
 * stubs/native.targets builds it into bin/libdbghelp.so.
 */
#include <errno.h>
#include <stdint.h>

#define API __attribute__((visibility("default")))
typedef int BOOL;

#define ERROR_NOT_SUPPORTED 50

API BOOL MiniDumpWriteDump(void *process, uint32_t pid, void *file, int type,
                           void *exception, void *user_stream, void *callback)
{
    errno = ERROR_NOT_SUPPORTED;
    return 0;
}
