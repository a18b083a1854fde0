/*
 * Stand-in for CoCreateInstance of the Windows ole32.dll, which RallaLix.Model's NetCfg
 * (009 utils/NetCfg.cs, through utils/Win32API.cs) calls to create the Windows network
 * configuration object CNetCfg. No COM class is registered here, so it returns
 * REGDB_E_CLASSNOTREG with a NULL object.
 * stubs/native.targets builds it into bin/libole32.so.
 */
#include <stdint.h>

#define API __attribute__((visibility("default")))

#define REGDB_E_CLASSNOTREG ((int32_t) 0x80040154)

API int32_t CoCreateInstance(const void *clsid, void *outer, uint32_t context, const void *iid, void **object)
{
    if (object)
        *object = 0;
    return REGDB_E_CLASSNOTREG;
}
