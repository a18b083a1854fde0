using System;
using System.Runtime.InteropServices;
using System.Text;

using AddIn.Leaf.Explorer.Extension.Import;

namespace AddIn.Leaf.Explorer.Extension
{
    /// <summary>
    /// Windows hooks (user32).
    /// </summary>
    public static class Native
    {
        /// <summary>
        /// The delegate must stay referenced until UnhookWindowsHookEx, because the garbage
        /// collector doesn't see the native hold on it. A result of 0 means the hook wasn't set.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern int SetWindowsHookEx(int idHook, HookProc lpfn, IntPtr hInstance, int threadId);

        [DllImport("user32.dll")]
        public static extern bool UnhookWindowsHookEx(int idHook);

        /// <summary>
        /// The hook procedure passes the event on with the handle SetWindowsHookEx returned.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern int CallNextHookEx(int idHook, int nCode, IntPtr wParam, IntPtr lParam);
    }

    /// <summary>
    /// The dropped files (shell32) and the context menu (user32).
    /// </summary>
    public static class Helpers
    {
        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        public static extern uint DragQueryFileW(IntPtr hDrop, int iFile, StringBuilder lpszFile, uint cch);

        [DllImport("user32.dll")]
        public static extern HMenu CreatePopupMenu();

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern bool InsertMenuItem(HMenu hMenu, uint uItem, int fByPosition, ref MENUITEMINFO mii);

        [DllImport("user32.dll")]
        public static extern bool SetMenuItemBitmaps(HMenu hMenu, int uPosition, int uFlags, IntPtr hBitmapUnchecked, IntPtr hBitmapChecked);
    }
}
