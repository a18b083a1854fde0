/*
 * Stand-in for the Windows shell32.dll functions RallaLix.Model imports (009 utils/Win32API.cs,
 * used by Configuration.GetSystemIcon and GetSpecialFolderPath, and 004's Configuration).
 * There is no shell32.dll to take icons from and no Windows shell folder list here, so
 * ExtractIconEx extracts no icon (returns 0 and leaves the handle arrays as given) and
 * SHGetSpecialFolderPath fails (FALSE, empty path). Both are declared CharSet.Auto, which
 * Mono on Linux marshals as 8-bit (UTF-8) strings and looks up by the plain name first.
 * stubs/native.targets builds it into bin/libshell32.so.
 */
#include <stdint.h>

#define API __attribute__((visibility("default")))
typedef int BOOL;

API uint32_t ExtractIconEx(const char *file, int index, void **large, void **small, uint32_t count)
{
    return 0;
}

API BOOL SHGetSpecialFolderPath(void *hwnd, char *path, int folder, BOOL create)
{
    if (path)
        path[0] = 0;
    return 0;
}
