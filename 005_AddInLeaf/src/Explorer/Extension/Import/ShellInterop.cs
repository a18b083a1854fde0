using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Text;

using RallaLix.Model.utils;

namespace AddIn.Leaf.Explorer.Extension.Import
{
    /// <summary>
    /// The shell's data object (objidl.h); the handler only reads the dropped files from it.
    /// </summary>
    [ComImport]
    [Guid("0000010e-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IDataObject
    {
        /// <summary>
        /// Only GetData is declared. It is the first method after IUnknown, so its slot is right;
        /// any method added must follow the objidl.h order.
        /// </summary>
        void GetData([In] ref FORMATETC format, ref STGMEDIUM medium);
    }

    /// <summary>
    /// Column handler of the Explorer details view (shlobj.h).
    /// </summary>
    [ComImport]
    [Guid("E8025004-1C42-11d2-BE2C-00A0C9A83DA1")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IColumnProvider
    {
        /// <summary>
        /// PreserveSig returns the HRESULT as an int, so the column handler's S_FALSE isn't turned
        /// into an exception.
        /// </summary>
        [PreserveSig]
        int Initialize(LPCSHCOLUMNINIT psci);

        [PreserveSig]
        int GetColumnInfo(int dwIndex, out SHCOLUMNINFO psci);

        /// <summary>
        /// UnmanagedType.Struct marshals the object as a VARIANT.
        /// </summary>
        [PreserveSig]
        int GetItemData(LPCSHCOLUMNID pscid, LPCSHCOLUMNDATA pscd, [MarshalAs(UnmanagedType.Struct)] out object pvarData);
    }

    [ComImport]
    [Guid("000214e8-0000-0000-c000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IShellExtInit
    {
        [PreserveSig]
        int Initialize(IntPtr pidlFolder, IntPtr lpdobj, uint hKeyProgID);
    }

    [ComImport]
    [Guid("000214e4-0000-0000-c000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IContextMenu
    {
        /// <summary>
        /// The HRESULT's code part is the number of command ids the handler used.
        /// </summary>
        [PreserveSig]
        int QueryContextMenu(HMenu hmenu, int iMenu, int idCmdFirst, int idCmdLast, CMF uFlags);

        [PreserveSig]
        void InvokeCommand(IntPtr pici);

        [PreserveSig]
        void GetCommandString(int idcmd, uint uflags, int reserved, StringBuilder commandstring, int cch);
    }

    /// <summary>
    /// A class, so it marshals as a pointer to the struct. 260 is MAX_PATH; the folder is held
    /// inline.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public class LPCSHCOLUMNINIT
    {
        public uint dwFlags;
        public uint dwReserved;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string wszFolder;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct SHCOLUMNID
    {
        public Guid fmtid;
        public uint pid;
    }

    [StructLayout(LayoutKind.Sequential)]
    public class LPCSHCOLUMNID
    {
        public Guid fmtid;
        public uint pid;
    }

    /// <summary>
    /// Pack = 1 leaves no padding. scid takes 16 + 4 = 20 bytes, vt sits at 20 and fmt at 22; other
    /// packing would move every field after vt.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 1)]
    public struct SHCOLUMNINFO
    {
        public SHCOLUMNID scid;
        public ushort vt;
        public LVCFMT fmt;
        public uint cChars;
        public SHCOLSTATE csFlags;
        /// <summary>
        /// Title and description are fixed inline buffers of 80 and 128 UTF-16 characters,
        /// terminator included.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
        public string wszTitle;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string wszDescription;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public class LPCSHCOLUMNDATA
    {
        public uint dwFlags;
        public uint dwFileAttributes;
        public uint dwReserved;
        /// <summary>
        /// The extension is a pointer to a string, while the file name is held inline.
        /// </summary>
        [MarshalAs(UnmanagedType.LPWStr)]
        public string pwszExt;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string wszFile;
    }

    public enum tag_inner_VARENUM : ushort
    {
        VT_BSTR = 8
    }

    public enum LVCFMT : uint
    {
        LEFT = 0
    }

    [Flags]
    public enum SHCOLSTATE : uint
    {
        TYPE_STR = 0x1
    }

    public enum CFormats : short
    {
        CF_HDROP = 15
    }

    /// <summary>
    /// A struct holding one handle marshals as the bare HMENU value.
    /// </summary>
    public struct HMenu
    {
        public IntPtr handle;
    }

    /// <summary>
    /// The head of CMINVOKECOMMANDINFO; verb is the low part of lpVerb, the command offset.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct INVOKECOMMANDINFO
    {
        public uint cbSize;
        public uint fMask;
        public IntPtr hwnd;
        public int verb;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct MENUITEMINFO
    {
        /// <summary>
        /// Windows reads cbSize to know which fields are present, so it must hold the struct's
        /// size.
        /// </summary>
        public int cbSize;
        public uint fMask;
        public uint fType;
        public uint fState;
        public int wID;
        public IntPtr hSubMenu;
        public IntPtr hbmpChecked;
        public IntPtr hbmpUnchecked;
        public IntPtr dwItemData;
        [MarshalAs(UnmanagedType.LPWStr)]
        public string dwTypeData;
        public uint cch;
        public IntPtr hbmpItem;
    }

    /// <summary>
    /// The head of SHELLEXECUTEINFO.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct SHELLEXECUTEINFO
    {
        public int cbSize;
        public uint fMask;
        public IntPtr hwnd;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct MouseHookStruct
    {
        public int x;
        public int y;
        public IntPtr hwnd;
        public uint wHitTestCode;
        public IntPtr dwExtraInfo;
    }

    public delegate int HookProc(int nCode, IntPtr wParam, IntPtr lParam);
}
