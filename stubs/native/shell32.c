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

/*
 * DragQueryFileW, through which 005 AddInLeaf reads the folder Explorer hands it (CF_HDROP).
 * The drop handle is a DROPFILES block (shlobj.h): the offset of the file list, the drop
 * point, two flags, then the names, each ending with a NUL and the list with an empty one;
 * fWide says whether they are UTF-16 or 8-bit. Index 0xFFFFFFFF asks for the number of names;
 * otherwise the name is copied (cut to cch - 1 characters) and its length returned, or only
 * its length when no buffer is given.
 */
typedef uint16_t wchar16;
typedef struct { uint32_t pFiles; int32_t x, y; BOOL fNC, fWide; } DROPFILES;

API uint32_t DragQueryFileW(const DROPFILES *drop, uint32_t index, wchar16 *file, uint32_t cch)
{
    if (!drop)
        return 0;
    const char *p = (const char *)drop + drop->pFiles;
    unsigned unit = drop->fWide ? 2 : 1;
#define AT(s, i) (unit == 2 ? ((const wchar16 *)(s))[i] : (wchar16)((const unsigned char *)(s))[i])
    uint32_t count = 0;
    while (AT(p, 0)) {
        uint32_t n = 0;
        while (AT(p, n)) n++;
        if (count == index) {
            if (!file)
                return n;
            if (!cch)
                return 0;
            if (n > cch - 1)
                n = cch - 1;
            for (uint32_t i = 0; i < n; i++) file[i] = AT(p, i);
            file[n] = 0;
            return n;
        }
        p += (n + 1) * unit;
        count++;
    }
#undef AT
    return index == 0xFFFFFFFF ? count : 0;
}
