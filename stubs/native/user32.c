/*
 * Stand-in for the Windows user32.dll functions the code imports: RallaLix.Model
 * (009 utils/Win32API.cs) and 007 LeafControls (Utils/MonitorsInfo.cs; LeafProgressBar.cs,
 * which names it "User32.dll": stubs/native.targets also gives this library that name,
 * since Mono matches library names case-sensitively).
 *
 * The windows here belong to Mono's own Windows Forms, which this library can't reach, so
 * the window calls are no-ops that report success; there is no foreground window and no
 * monitor list. GetSysColor gives the default colours of the Windows standard scheme, and
 * RegisterWindowMessage hands out message ids in 0xC000-0xFFFF, the same id for the same
 * name within the process. Strings: CharSet.Unicode names are UTF-16, and Mono looks for
 * "<name>W" first.
 * stubs/native.targets builds it into bin/libuser32.so (and bin/libUser32.so).
 */
#include <stdint.h>
#include <stdlib.h>
#include <pthread.h>

#define API __attribute__((visibility("default")))
typedef int BOOL;
typedef uint16_t wchar16;

API void *GetForegroundWindow(void) { return NULL; }

API BOOL SetForegroundWindow(void *hwnd) { return hwnd != NULL; }

API BOOL SetWindowPos(void *hwnd, void *after, int x, int y, int cx, int cy, uint32_t flags) { return 1; }

API BOOL ShowWindow(void *hwnd, int cmd) { return 1; }

API intptr_t SendMessage(void *hwnd, int msg, intptr_t wparam, intptr_t lparam) { return 0; }

API BOOL FlashWindow(void *hwnd, BOOL invert) { return 1; }

API BOOL EnumDisplayMonitors(void *hdc, void *clip, void *proc, intptr_t data) { return 0; }

API BOOL GetMonitorInfo(void *hmonitor, void *info) { return 0; }

#define RGB(r, g, b) ((r) | ((g) << 8) | ((b) << 16))

/* COLOR_SCROLLBAR (0) .. COLOR_MENUBAR (30) */
static const uint32_t sys_colors[] = {
    RGB(212, 208, 200), RGB(58, 110, 165), RGB(10, 36, 106), RGB(128, 128, 128),
    RGB(212, 208, 200), RGB(255, 255, 255), RGB(0, 0, 0), RGB(0, 0, 0),
    RGB(0, 0, 0), RGB(255, 255, 255), RGB(212, 208, 200), RGB(212, 208, 200),
    RGB(128, 128, 128), RGB(10, 36, 106), RGB(255, 255, 255), RGB(212, 208, 200),
    RGB(128, 128, 128), RGB(128, 128, 128), RGB(0, 0, 0), RGB(212, 208, 200),
    RGB(255, 255, 255), RGB(64, 64, 64), RGB(212, 208, 200), RGB(0, 0, 0),
    RGB(255, 255, 225), RGB(181, 181, 181), RGB(0, 0, 128), RGB(166, 202, 240),
    RGB(192, 192, 192), RGB(10, 36, 106), RGB(212, 208, 200)
};

API uint32_t GetSysColor(int index)
{
    if (index < 0 || index >= (int) (sizeof sys_colors / sizeof sys_colors[0]))
        return 0;
    return sys_colors[index];
}

static pthread_mutex_t msg_lock = PTHREAD_MUTEX_INITIALIZER;
static wchar16 *msg_names[0x4000];
static unsigned msg_count;

static wchar16 fold(wchar16 c) { return c >= 'a' && c <= 'z' ? c - 32 : c; }

static int same_name(const wchar16 *a, const wchar16 *b)
{
    while (*a && fold(*a) == fold(*b)) { a++; b++; }
    return fold(*a) == fold(*b);
}

/* Message names compare case-insensitively (ASCII letters), as window-message atoms do. */
API uint32_t RegisterWindowMessageW(const wchar16 *name)
{
    uint32_t id = 0;
    if (!name || !name[0])
        return 0;
    pthread_mutex_lock(&msg_lock);
    for (unsigned i = 0; i < msg_count && !id; i++)
        if (same_name(msg_names[i], name))
            id = 0xC000 + i;
    if (!id && msg_count < sizeof msg_names / sizeof msg_names[0]) {
        size_t n = 0;
        while (name[n]) n++;
        wchar16 *copy = malloc((n + 1) * sizeof *copy);
        if (copy) {
            for (size_t i = 0; i <= n; i++) copy[i] = name[i];
            msg_names[msg_count] = copy;
            id = 0xC000 + msg_count++;
        }
    }
    pthread_mutex_unlock(&msg_lock);
    return id;
}

/*
 * Menus: 005 AddInLeaf builds its Explorer context menu with CreatePopupMenu, InsertMenuItemW
 * and SetMenuItemBitmaps; its example reads the menu back as Explorer would (GetSubMenu,
 * GetMenuStringW, GetMenuItemID). A menu is a list of items in memory and its handle is the
 * pointer; an item keeps its id, text, submenu and bitmaps.
 */
typedef struct menu_item { uint32_t id; struct menu *sub; wchar16 *text; void *bitmaps[2]; } menu_item;
typedef struct menu { int count; menu_item items[32]; } menu;

typedef struct {
    uint32_t cbSize, fMask, fType, fState, wID;
    void *hSubMenu, *hbmpChecked, *hbmpUnchecked;
    uintptr_t dwItemData;
    const wchar16 *dwTypeData;
    uint32_t cch;
    void *hbmpItem;
} MENUITEMINFOW;

#define MIIM_ID 0x02
#define MIIM_SUBMENU 0x04
#define MIIM_TYPE 0x10
#define MIIM_STRING 0x40
#define MF_BYPOSITION 0x400

API menu *CreatePopupMenu(void) { return calloc(1, sizeof(menu)); }

/* The item by position, or else the first item with that command id. */
static menu_item *find_item(menu *m, uint32_t item, BOOL by_position)
{
    if (!m)
        return NULL;
    if (by_position)
        return item < (uint32_t)m->count ? &m->items[item] : NULL;
    for (int i = 0; i < m->count; i++)
        if (!m->items[i].sub && m->items[i].id == item)
            return &m->items[i];
    return NULL;
}

API BOOL InsertMenuItemW(menu *m, uint32_t item, BOOL by_position, const MENUITEMINFOW *info)
{
    if (!m || !info || m->count == (int)(sizeof m->items / sizeof m->items[0]))
        return 0;
    int at = m->count;
    if (by_position) {
        if (item < (uint32_t)m->count)
            at = item;
    } else {
        menu_item *before = find_item(m, item, 0);
        if (!before)
            return 0;
        at = before - m->items;
    }
    for (int i = m->count; i > at; i--)
        m->items[i] = m->items[i - 1];
    m->count++;
    menu_item *it = &m->items[at];
    *it = (menu_item){ 0 };
    if (info->fMask & MIIM_ID)
        it->id = info->wID;
    if (info->fMask & MIIM_SUBMENU)
        it->sub = info->hSubMenu;
    if ((info->fMask & (MIIM_TYPE | MIIM_STRING)) && info->dwTypeData) {
        size_t n = 0;
        while (info->dwTypeData[n]) n++;
        it->text = malloc((n + 1) * sizeof *it->text);
        if (it->text)
            for (size_t i = 0; i <= n; i++) it->text[i] = info->dwTypeData[i];
    }
    return 1;
}

API BOOL SetMenuItemBitmaps(menu *m, uint32_t item, uint32_t flags, void *unchecked, void *checked)
{
    menu_item *it = find_item(m, item, (flags & MF_BYPOSITION) != 0);
    if (!it)
        return 0;
    it->bitmaps[0] = unchecked;
    it->bitmaps[1] = checked;
    return 1;
}

API menu *GetSubMenu(menu *m, int position)
{
    menu_item *it = find_item(m, (uint32_t)position, 1);
    return it ? it->sub : NULL;
}

/* An item that opens a submenu has no command id: -1, as in Windows. */
API uint32_t GetMenuItemID(menu *m, int position)
{
    menu_item *it = find_item(m, (uint32_t)position, 1);
    return it && !it->sub ? it->id : 0xFFFFFFFF;
}

API int GetMenuStringW(menu *m, uint32_t item, wchar16 *buffer, int max, uint32_t flags)
{
    menu_item *it = find_item(m, item, (flags & MF_BYPOSITION) != 0);
    int n = 0;
    if (!it || !it->text)
        return 0;
    while (it->text[n]) n++;
    if (!buffer || max <= 0)
        return n;
    if (n > max - 1)
        n = max - 1;
    for (int i = 0; i < n; i++) buffer[i] = it->text[i];
    buffer[n] = 0;
    return n;
}
