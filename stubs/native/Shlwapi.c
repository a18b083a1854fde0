/*
 * Stand-in for AssocQueryStringW of the Windows shlwapi.dll, which RallaLix.Model's
 * FileAssociation (009 utils/FileAssociation.cs) imports as "Shlwapi.dll" to find the program
 * registered for a URL scheme (Configuration.StartIExplorer). Mono matches library names
 * case-sensitively, hence this file's capital S. There is no Windows association registry
 * here, so it finds none: HRESULT_FROM_WIN32(ERROR_NO_ASSOCIATION), with an empty string in
 * the caller's buffer when one is given.
 * stubs/native.targets builds it into bin/libShlwapi.so.
 */
#include <stdint.h>

#define API __attribute__((visibility("default")))

#define HRESULT_NO_ASSOCIATION ((int32_t) 0x80070483)

API int32_t AssocQueryStringW(int flags, int str, const uint16_t *assoc, const uint16_t *extra,
                              uint16_t *out, uint32_t *out_len)
{
    if (out && out_len && *out_len > 0)
        out[0] = 0;
    return HRESULT_NO_ASSOCIATION;
}
