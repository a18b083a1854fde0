/*
 * Lets Windows Explorer show three extra text columns for shortcut files and adds a context-menu
 * entry on folders that opens a sharing window. The shell first calls the IShellExtInit Initialize
 * with a data object; the CF_HDROP handle taken from it is kept in m_hDrop and read by
 * QueryContextMenu to find the single selected path, which is stored in fileName and later passed
 * to Share by InvokeCommand. Column requests go through GetColumnInfo, which describes each column
 * through the SetColumnHeader methods, and GetItemData, which filters items before asking GetData
 * for text. Static registration methods write the class GUID under the directory context-menu and
 * folder column-handler keys, and Dispose releases the data object and drop handle.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using AddIn.Leaf.Explorer.Extension;
using AddIn.Leaf.Explorer.Extension.Import;
using RallaLix.Model.utils;
using IDataObject = AddIn.Leaf.Explorer.Extension.Import.IDataObject;
using Properties = AddIn.Leaf.Explorer.Extension.Properties;

namespace AddIn.Leaf.ColumnProvader
{
    [ComVisible(true)]
    [Guid("D389C53B-F038-47d8-9E85-32D966B37657")]
    public partial class LeafColumnHandler : ColumnProvider,
        IShellExtInit, IContextMenu, IDisposable 
    {
        /// <summary>
        /// S_OK and S_FALSE are the HRESULT values handed back to the shell; WH_MOUSE is the hook
        /// type passed to SetWindowsHookEx.
        /// </summary>
        private const Int32 S_OK    = 0;
        private const Int32 S_FALSE = 1; 
        private const Int32 WH_MOUSE = 7;

        /// <summary>
        /// Set by the IShellExtInit Initialize and released in Dispose.
        /// </summary>
        private IDataObject m_dataObject;
        /// <summary>
        /// The drop handle from the STGMEDIUM; stays zero until Initialize gets data, and
        /// QueryContextMenu reads the selected file names from it.
        /// </summary>
        private IntPtr m_hDrop = IntPtr.Zero;
        /// <summary>
        /// Written by QueryContextMenu only when exactly one item is selected, otherwise it keeps
        /// its earlier value; InvokeCommand passes it to Share.
        /// </summary>
        private string fileName = string.Empty;
        //holds the id of the hook procedure
        private static int hHook;

        //holds the instance of the delegate
        HookProc MouseHookProcedure;
        #region Method Declarations

        public LeafColumnHandler()
		{
		}

        /// <summary>
        /// Calls Dispose so the COM reference and handle are released even when no caller disposes
        /// the object.
        /// </summary>
        ~LeafColumnHandler()
        {
            this.Dispose();
        }

        /// <summary>
        /// Accepts every folder without inspecting the init data.
        /// </summary>
        public override int Initialize(LPCSHCOLUMNINIT psci)
        {
            return S_OK;
        }  
        // IColumnProvider.GetColumnInfo
        //    This tells the shell the information of each column: 
        // 1) The fmtid and PID of each column, 
        // 2) the visual column header name, 
        // and 3) the format and character width of each column
        public override int GetColumnInfo(int dwIndex, out SHCOLUMNINFO psci)
        {
            // The out parameter must be set before any return; indices 0, 1 and 2 describe
            // columns, and 3 or more returns S_FALSE, which ends the shell's column enumeration.
            psci = new SHCOLUMNINFO();

            if (dwIndex >= 3)
                return S_FALSE;

            // Exceptions become S_FALSE so none crosses the COM boundary.
            try
            {
                switch (dwIndex)
                {
                    case 0:
                        SetColumnHeader0(ref psci);
                        break;
                    case 1:
                        SetColumnHeader1(ref psci);
                        break;
                    case 2:
                        SetColumnHeader2(ref psci);
                        break;
                }
            }
            catch (Exception)
            {
                return S_FALSE;
            }

            return S_OK;
        }


        // IColumnProvider.GetItemData
        //    This returns the string representation of the data for each column to 
        //    be displayed in the view
        public override int GetItemData(LPCSHCOLUMNID pscid, LPCSHCOLUMNDATA pscd, out object pvarData)
        {
            pvarData = string.Empty;

            if ((pscd.dwFileAttributes | (uint)FileAttributes.Directory) == (uint)FileAttributes.Directory)
                return S_FALSE;

            // A plain string comparison, so only an extension of exactly ".lnk" passes and ".LNK"
            // is refused.
            if (pscd.pwszExt != ".lnk") 
                return S_FALSE;

            // The format id must be this class's GUID, the same value the SetColumnHeader methods
            // put in scid, so requests for other providers' columns are refused.
            if (pscid.fmtid != this.GetType().GUID || pscid.pid > 3 )
                return S_FALSE;

            try
            {
                switch (pscid.pid)
                {
                    case 0:
                        pvarData = GetData(0, pscd.wszFile);
                        break;
                    case 1:
                        pvarData = GetData(1, pscd.wszFile);
                        break;
                    case 2:
                        pvarData = GetData(2, pscd.wszFile);
                        break;
                }
            }
            catch (UnauthorizedAccessException)
            {
                return S_FALSE;
            }
            catch (Exception)
            {
                return S_FALSE;
            }

            return S_OK;
        }

        /// <summary>
        /// The three header methods differ only in pid and title; fmtid plus pid is the key
        /// GetItemData later receives to pick the column.
        /// </summary>
        private void SetColumnHeader0(ref SHCOLUMNINFO psci)
        {
            psci.scid.fmtid = this.GetType().GUID;
            psci.scid.pid = 0;                      // property id
            psci.vt = (ushort)tag_inner_VARENUM.VT_BSTR; // property type (variant type id of column) - returns a string
            psci.fmt = LVCFMT.LEFT;                  // text alignment flags for the column
            psci.cChars = 20;                        // default width - character count
            psci.csFlags = SHCOLSTATE.TYPE_STR;
            psci.wszTitle = "Leaf Folder";          // visual label for shell column header in view
            psci.wszDescription = ""; // desc. shown on view's column header menu - keep this blank
        }

        private void SetColumnHeader1(ref SHCOLUMNINFO psci)
        {
            psci.scid.fmtid = GetType().GUID;
            psci.scid.pid = 1;                      // property id
            psci.vt = (ushort)tag_inner_VARENUM.VT_BSTR; // property type (variant type id of column) - returns a string
            psci.fmt = LVCFMT.LEFT;                  // text alignment flags for the column
            psci.cChars = 20;                        // default width - character count
            psci.csFlags = SHCOLSTATE.TYPE_STR;
            psci.wszTitle = "Leaf Network";          // visual label for shell column header in view
            psci.wszDescription = ""; // desc. shown on view's column header menu - keep this blank
        }

        private void SetColumnHeader2(ref SHCOLUMNINFO psci)
        {
            psci.scid.fmtid = GetType().GUID;
            psci.scid.pid = 2;                      // property id
            psci.vt = (ushort)tag_inner_VARENUM.VT_BSTR; // property type (variant type id of column) - returns a string
            psci.fmt = LVCFMT.LEFT;                  // text alignment flags for the column
            psci.cChars = 20;                        // default width - character count
            psci.csFlags = SHCOLSTATE.TYPE_STR;
            psci.wszTitle = "Leaf User";          // visual label for shell column header in view
            psci.wszDescription = ""; // desc. shown on view's column header menu - keep this blank
        }
        #endregion

        private string GetData(int numberClmn, string path)
        {
            return string.Empty;
        }

        /// <summary>
        /// True only when the path is not an existing file but is an existing directory; an empty
        /// path or any exception gives false.
        /// </summary>
        private bool IsDirectory(string path)
        {
            try
            {
                if (!System.IO.File.Exists(path))
                {
                    return System.IO.Directory.Exists(path);
                }
                return false;
            }

            catch (Exception)
            {
            }

            return false;
        }

        /// <summary>
        /// Toggles the hook: installs a mouse hook for the current thread when hHook is zero,
        /// otherwise removes it and clears hHook only if removal succeeded.
        /// </summary>
        private void InitializeHook()
        {
            try
            {
                if (hHook == 0)
                {
                    //initialize the HookProc instance to exclusively listen to System wide hooks.
                    MouseHookProcedure = new HookProc(MouseHookProc);
                    // The delegate is kept in a field so the garbage collector cannot reclaim it
                    // while native code still holds its pointer.
                    hHook = Native.SetWindowsHookEx(WH_MOUSE, MouseHookProcedure, IntPtr.Zero, AppDomain.GetCurrentThreadId());

                    if (hHook == 0)
                        return;
                }
                else
                {
                        bool ret = Native.UnhookWindowsHookEx(hHook);

                        if (!ret)
                            return;
                        hHook = 0;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Logs each mouse event and always forwards it with CallNextHookEx; when nCode is negative
        /// the event must be passed on without processing.
        /// </summary>
        private int MouseHookProc(int nCode, IntPtr wParam, IntPtr lParam)
        {
            MouseHookStruct mouseHookStructure = (MouseHookStruct)Marshal.PtrToStructure(lParam, typeof(MouseHookStruct));

            if (nCode < 0)
            {
                System.Console.WriteLine("Events from mouse: nCode - {0}, wHitTestCode - {1}",
                  nCode.ToString(),
                   mouseHookStructure.wHitTestCode.ToString());

                return Native.CallNextHookEx(hHook, nCode, wParam, lParam);
            }

            System.Console.WriteLine("Events from mouse: nCode - {0}, wHitTestCode - {1}",
              nCode.ToString(),
               mouseHookStructure.wHitTestCode.ToString());

            return Native.CallNextHookEx(hHook, nCode, wParam, lParam);
        }

        /// <summary>
        /// Picks the image at index from a multi-image icon via IconEx; any failure, such as an
        /// index past the last image, returns null.
        /// </summary>
        private Icon GetIconNewSize(Icon source, int index)
        {
            try
            {
                RallaLix.Model.utils.IconEx icons = new RallaLix.Model.utils.IconEx(source);

                return icons.Items[index].Icon;
            }
            catch
            {
            }
            return null;
        }

        #region IShellExtInit Members

        /// <summary>
        /// Asks the data object for the selection as CF_HDROP in global memory; errors are
        /// swallowed and S_OK is still returned, leaving m_hDrop unset.
        /// </summary>
        public Int32 Initialize(IntPtr pidlFolder, IntPtr lpdobj, UInt32 hKeyProgID)
        {
            try
            {
                m_dataObject = null;

                if (lpdobj != IntPtr.Zero)
                {
                    m_dataObject = (IDataObject)Marshal.GetObjectForIUnknown(lpdobj);

                    FORMATETC fmt = new FORMATETC();
                    fmt.cfFormat = (short)CFormats.CF_HDROP;
                    fmt.ptd = IntPtr.Zero;
                    fmt.dwAspect = DVASPECT.DVASPECT_CONTENT;
                    // An lindex of -1 requests all of the data.
                    fmt.lindex = -1;
                    fmt.tymed = TYMED.TYMED_HGLOBAL;

                    STGMEDIUM stm = new STGMEDIUM();

                    // Use the given IDataObject to get a list of filenames (CF_HDROP).
                    m_dataObject.GetData(ref fmt, ref stm);

                    // Get a pointer to the actual data.
                    m_hDrop = stm.unionmember;
                }
            }
            catch (Exception)
            {
            }

            return S_OK;
        }

        #endregion
        #region IContextMenu Members

        /// <summary>
        /// Result counts command ids used and is the value returned; it starts at 1 and the Sharing
        /// item takes idCmdFirst + 1, so with idCmdFirst 100 the item gets id 101 and the method
        /// returns 2.
        /// </summary>
        public int QueryContextMenu(HMenu hmenu, int iMenu, int idCmdFirst, int idCmdLast, CMF uFlags)
        {
            int Result = 1;
            // If uFlags include CMF_DEFAULTONLY then we shouldn't do anything.
            if ((uFlags & (CMF.CMF_DEFAULTONLY | CMF.CMF_VERBSONLY | CMF.CMF_NOVERBS)) == 0 ||
                (uFlags & CMF.CMF_EXPLORE) != 0)
            {
                // File name.
                uint size = Helpers.DragQueryFileW(m_hDrop, -1, null, 0);
                // Index -1 makes DragQueryFileW return the item count, so the name is read only
                // for a single selection.
                if (size == 1)
                {
                    StringBuilder sb = new StringBuilder(1024);
                    Helpers.DragQueryFileW(m_hDrop, 0, sb, (uint)(sb.Capacity + 1));
                    fileName = sb.ToString();
                }

                // When fileName is not a folder nothing is added and the method returns 1.
                if (IsDirectory(fileName))
                {
                    HMenu subMenu = Helpers.CreatePopupMenu();

                    AddSubMenuItem(subMenu, "Sharing", idCmdFirst + Result++, 0);

                    AddMenuItem(hmenu, subMenu, AppName, (uint)iMenu);
                }
            }
            return Result;
        }

        /// <summary>
        /// The verb offset 1 matches the id offset QueryContextMenu gave the Sharing item; any
        /// exception is shown in a message box.
        /// </summary>
        public void InvokeCommand(IntPtr pici)
        {
            try
            {
                INVOKECOMMANDINFO cmi = (INVOKECOMMANDINFO)Marshal.PtrToStructure(pici, typeof(INVOKECOMMANDINFO));

                // Command ID is normally the low 16 bits of the lpVerb parameter.
                // It may not be if the command was selected using a keyboard accelerator, though.
                int cmdID = cmi.verb;

                if (cmdID == 1)
                {
                    Share(cmi.hwnd, fileName);
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
        }

        public void GetCommandString(Int32 idcmd, UInt32 uflags, Int32 reserved,
   StringBuilder commandstring, Int32 cch)
        {
        }

        /// <summary>
        /// fMask 0x15 makes InsertMenuItem read the state, submenu and type fields; the item is
        /// inserted by position and gets the same bitmap for its checked and unchecked states,
        /// placed by position (0x400).
        /// </summary>
        private void AddMenuItem(HMenu hMenu, HMenu hSubMenu, string text, uint position)
        {
            MENUITEMINFO mi = new MENUITEMINFO();
            mi.cbSize = Marshal.SizeOf(mi);
            mi.fMask = 0x15;
            mi.hSubMenu = hSubMenu.handle;
            mi.fType = 0;
            mi.dwTypeData = text;
            mi.fState = 0;
            Helpers.InsertMenuItem(hMenu, position, 1, ref mi);
            Helpers.SetMenuItemBitmaps(hMenu, (int)position, 0x00000400, GetBitmap(), GetBitmap());
        }

        /// <summary>
        /// fMask 0x13 reads the id instead of a submenu, so wID carries the command id that
        /// InvokeCommand later receives as an offset.
        /// </summary>
        private void AddSubMenuItem(HMenu hMenu, string text, int id, uint position)
        {
            MENUITEMINFO mi = new MENUITEMINFO();
            mi.cbSize = Marshal.SizeOf(mi);
            mi.fMask = 0x13;
            mi.wID = id;
            mi.fType = 0;
            mi.dwTypeData = text;
            mi.fState = 0;
            Helpers.InsertMenuItem(hMenu, position, 1, ref mi);
        }

        /// <summary>
        /// Below major version 6 the bitmap resource is used directly; otherwise the icon image at
        /// the index from LOGGEDIN_ICON_16 (default 2) is converted. Each call creates a new
        /// HBITMAP, and zero is returned on any failure.
        /// </summary>
        private IntPtr GetBitmap()
        {
            try
            {
                if (System.Environment.OSVersion.Version.Major < 6)
                {
                    Bitmap bmp = Resources.Explorer_Context_Menu;
                    return bmp.GetHbitmap();
                }

                 return new Bitmap(GetIconNewSize(Resources.Explorer_Context_Menu_Icon, Properties.Settings.Default.LOGGEDIN_ICON_16).ToBitmap()).GetHbitmap();
            }
            catch
            {
            }

            return IntPtr.Zero;
        }

        /// <summary>
        /// Метод запуска окна шаринга
        /// </summary>
        /// <param name="hWnd">Оконный дискриптор</param>
        /// <param name="filePath">Полный путь до файла</param>
        private void Share(IntPtr hWnd, string filePath)
        {
            // The agent runs in a separate domain named by DOMAIN_NAME (default "TemporaryDomain")
            // and is reached through the proxy CreateInstanceAndUnwrap returns; unloading in
            // finally removes that domain even when the call throws.
            AppDomain newDomain = null;

            try
            {
                newDomain = AppDomain.CreateDomain(Properties.Settings.Default.DOMAIN_NAME);

                AgentInAppDomain value = (AgentInAppDomain)newDomain.CreateInstanceAndUnwrap(
                        typeof(AgentInAppDomain).Assembly.GetName().FullName,
                        typeof(AgentInAppDomain).FullName
                        );

                value.RunFunctionInAppDomain(hWnd.ToInt64(), filePath);
            }
            catch (Exception)
            {
            }
            finally
            {
                if (newDomain != null)
                    AppDomain.Unload(newDomain);
            }
        }
        #endregion


        /// <summary>
        /// Reads the execute info but always returns S_FALSE.
        /// </summary>
        public int Execute(IntPtr pei)
        {
            SHELLEXECUTEINFO ei = (SHELLEXECUTEINFO)Marshal.PtrToStructure(pei, typeof(SHELLEXECUTEINFO));
            return S_FALSE;
        }
        
        #region COM Registration

        /// <summary>
        /// Runs on COM registration; each try block stands alone so a failure writing one key does
        /// not skip the other, and Register runs in finally regardless.
        /// </summary>
        [System.Runtime.InteropServices.ComRegisterFunction]
        private static void RegisterServer(Type str1)
        {
            try
            {
                Microsoft.Win32.RegistryKey hRoot;
                // Guid.ToString gives the bare form without braces, so they are added to match
                // registry CLSID notation.
                string JRemoteExt = "{" + typeof(LeafColumnHandler).GUID.ToString() + "}";
                hRoot = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey("Directory\\shellex\\ContextMenuHandlers", true);
                Microsoft.Win32.RegistryKey hNew = hRoot.OpenSubKey(AppName);
                if (hNew == null)
                {
                    hNew = hRoot.CreateSubKey(AppName);
                }
                // The context-menu key is named AppName and holds the CLSID as its default value;
                // the column-handler key below is the reverse, named by the CLSID and holding
                // AppName.
                hNew.SetValue("", JRemoteExt);
                hNew.Close();
                hRoot.Close();
            }
            catch (System.Exception)
            {

            }

            try
            {
                Microsoft.Win32.RegistryKey hRoot;
                string JRemoteExt = "{" + typeof(LeafColumnHandler).GUID.ToString() + "}";
                hRoot = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey("Folder\\shellex\\ColumnHandlers", true);
                Microsoft.Win32.RegistryKey hNew = hRoot.OpenSubKey(JRemoteExt);
                if (hNew == null)
                {
                    hNew = hRoot.CreateSubKey(JRemoteExt);
                }
                hNew.SetValue("", AppName);
                hNew.Close();
                hRoot.Close();
            }
            catch (System.Exception)
            {
            }
            finally
            {
                Register(str1);
            }
        }

        /// <summary>
        /// Mirrors RegisterServer; DeleteSubKey with false does not throw when the key is already
        /// absent.
        /// </summary>
        [System.Runtime.InteropServices.ComUnregisterFunction]
        private static void UnregisterServer(Type str1)
        {
            try
            {
                Microsoft.Win32.RegistryKey hRoot;
                hRoot = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey("Directory\\shellex\\ContextMenuHandlers", true);
                hRoot.DeleteSubKey(AppName, false);
                hRoot.Close();
            }
            catch (System.Exception)
            {
            }

            try
            {
                Microsoft.Win32.RegistryKey hRoot;
                string JRemoteExt = "{" + typeof(LeafColumnHandler).GUID.ToString() + "}";
                hRoot = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey("Folder\\shellex\\ColumnHandlers", true);
                hRoot.DeleteSubKey(JRemoteExt, false);
                hRoot.Close();
            }
            catch (System.Exception)
            {
            }
            finally
            {
                UnRegister(str1);
            }
        }
        #endregion

        #region IDisposable Members

        /// <summary>
        /// Each field is cleared after release, so a second call, such as the finalizer after an
        /// explicit Dispose, does nothing; errors are swallowed.
        /// </summary>
        public void Dispose()
        {
            try
            {
                if (m_dataObject != null)
                {
                    Marshal.ReleaseComObject(m_dataObject);
                    m_dataObject = null;
                }


                if (m_hDrop != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(m_hDrop);
                    m_hDrop = IntPtr.Zero;
                }
            }
            catch
            {
            }
        }

        #endregion
    }
}
