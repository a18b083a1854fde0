using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Text;

using AddIn.Leaf.ColumnProvader;
using AddIn.Leaf.Explorer.Extension.Import;
using NorvaLor;
using RallaLix.Model;
using RallaLix.Model.utils;
using IDataObject = AddIn.Leaf.Explorer.Extension.Import.IDataObject;

/// <summary>
/// Explorer's part for the Leaf shell extension, since Explorer can't run here: the details
/// view asks the column handler for its columns and for the data of the folder's files; the
/// folder's context menu is built, read back, and its "Sharing" item invoked. Sharing asks the
/// running client (published at RemObj_URL) for its share editor on the folder; the add-in
/// shows nothing when no client answers, so the example first says whether one does, asking
/// as LeafComService does (IsReady at RemObj_URL).
/// Usage: AddInLeafExample.exe [folder] (default: the current folder).
/// </summary>
static class ExplorerExample
{
    /// <summary>
    /// The selection as Explorer hands it over: CF_HDROP, a DROPFILES block with the folder.
    /// </summary>
    class FolderDataObject : IDataObject
    {
        readonly IntPtr hDrop;

        public FolderDataObject(string folder)
        {
            byte[] names = Encoding.Unicode.GetBytes(folder + "\0\0");
            hDrop = Marshal.AllocHGlobal(20 + names.Length);
            Marshal.WriteInt32(hDrop, 0, 20);   // pFiles
            Marshal.WriteInt64(hDrop, 4, 0);    // pt
            Marshal.WriteInt32(hDrop, 12, 0);   // fNC
            Marshal.WriteInt32(hDrop, 16, 1);   // fWide
            Marshal.Copy(names, 0, hDrop + 20, names.Length);
        }

        public void GetData(ref FORMATETC format, ref STGMEDIUM medium)
        {
            medium.tymed = TYMED.TYMED_HGLOBAL;
            medium.unionmember = hDrop;
        }
    }

    const int S_OK = 0;
    const uint MF_BYPOSITION = 0x400;
    const int idCmdFirst = 100;

    [DllImport("user32.dll")]
    static extern IntPtr CreatePopupMenu();

    [DllImport("user32.dll")]
    static extern IntPtr GetSubMenu(IntPtr hMenu, int nPos);

    [DllImport("user32.dll")]
    static extern uint GetMenuItemID(IntPtr hMenu, int nPos);

    [DllImport("user32.dll", CharSet = CharSet.Unicode)]
    static extern int GetMenuString(IntPtr hMenu, uint uIDItem, StringBuilder lpString, int nMaxCount, uint uFlag);

    static string MenuText(IntPtr menu, int position)
    {
        StringBuilder text = new StringBuilder(256);
        GetMenuString(menu, (uint)position, text, text.Capacity, MF_BYPOSITION);
        return text.ToString();
    }

    static void Main(string[] args)
    {
        string folder = Path.GetFullPath(args.Length > 0 ? string.Join(" ", args) : Environment.CurrentDirectory);
        LeafColumnHandler handler = new LeafColumnHandler();

        // Details view: the columns, then each file's data in them.
        handler.Initialize(new LPCSHCOLUMNINIT { wszFolder = folder });
        SHCOLUMNINFO column;
        for (int i = 0; handler.GetColumnInfo(i, out column) == S_OK; i++)
        {
            Console.WriteLine("column {0}: \"{1}\", {2} chars, fmtid {3}", column.scid.pid, column.wszTitle, column.cChars, column.scid.fmtid);
            foreach (string file in Directory.GetFiles(folder))
            {
                object data;
                int hr = handler.GetItemData(new LPCSHCOLUMNID { fmtid = column.scid.fmtid, pid = column.scid.pid },
                    new LPCSHCOLUMNDATA { dwFileAttributes = (uint)File.GetAttributes(file), pwszExt = Path.GetExtension(file), wszFile = file },
                    out data);
                Console.WriteLine("  {0}: {1} \"{2}\"", Path.GetFileName(file), hr == S_OK ? "S_OK" : "S_FALSE", data);
            }
        }

        // Context menu of the folder.
        handler.Initialize(IntPtr.Zero, Marshal.GetIUnknownForObject(new FolderDataObject(folder)), 0);
        HMenu menu = new HMenu { handle = CreatePopupMenu() };
        int used = handler.QueryContextMenu(menu, 0, idCmdFirst, idCmdFirst + 0x7FFF, CMF.CMF_NORMAL);
        IntPtr subMenu = GetSubMenu(menu.handle, 0);
        if (subMenu == IntPtr.Zero)
        {
            Console.WriteLine("context menu of {0}: nothing added ({1})", folder, used);
            return;
        }
        uint id = GetMenuItemID(subMenu, 0);
        Console.WriteLine("context menu of {0}: \"{1}\" > \"{2}\" (id {3}; {4} returned)", folder,
            MenuText(menu.handle, 0), MenuText(subMenu, 0), id, used);

        LeafRegistryManager.Initialize(false);
        string url = LeafRegistryManager.Instance.RemObjectURL;
        try
        {
            ILeafBaseService client = (ILeafBaseService)Activator.GetObject(typeof(ILeafBaseService), url);
            Console.WriteLine("client at {0}: {1}", url, client.IsReady ? "ready" : "not ready");
        }
        catch (Exception ex)
        {
            Console.WriteLine("client at {0}: none ({1})", url, ex.Message);
        }

        // The user picks the item: Explorer passes its offset from idCmdFirst as the verb.
        INVOKECOMMANDINFO invoke = new INVOKECOMMANDINFO();
        invoke.cbSize = (uint)Marshal.SizeOf(invoke);
        invoke.verb = (int)id - idCmdFirst;
        IntPtr pici = Marshal.AllocHGlobal(Marshal.SizeOf(invoke));
        Marshal.StructureToPtr(invoke, pici, false);
        Console.WriteLine("invoking \"{0}\"", MenuText(subMenu, 0));
        handler.InvokeCommand(pici);
        Marshal.FreeHGlobal(pici);
    }
}
