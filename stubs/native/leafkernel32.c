/*
 * Stand-in for the Windows kernel32.dll functions RallaLix.Model imports (009 utils/Win32API.cs,
 * used by MiniDump and Configuration's console calls). It has its own name so that no other
 * assembly's "kernel32.dll" imports find it: 009_RallaLixModel/RallaLix.Model.dll.config maps
 * these four functions of RallaLix.Model's "kernel32.dll" here.
 *  - SetUnhandledExceptionFilter keeps the filter and returns the previous one (NULL at first);
 *    Linux raises no Windows exceptions, so nothing calls it;
 *  - GetCurrentThreadId returns the calling thread's OS thread id (gettid);
 *  - AllocConsole/FreeConsole succeed: a Linux process has its terminal already.
 * stubs/native.targets builds it into bin/libleafkernel32.so.
 */
#define _GNU_SOURCE
#include <stdint.h>
#include <unistd.h>
#include <sys/syscall.h>

#define API __attribute__((visibility("default")))
typedef int BOOL;

static void *top_level_filter;

API void *SetUnhandledExceptionFilter(void *filter)
{
    return __atomic_exchange_n(&top_level_filter, filter, __ATOMIC_SEQ_CST);
}

API uint32_t GetCurrentThreadId(void) { return (uint32_t) syscall(SYS_gettid); }

API BOOL AllocConsole(void) { return 1; }

API BOOL FreeConsole(void) { return 1; }
