using System;
using System.Runtime.InteropServices;

namespace RallaLix.Model.utils
{
    // COM interop declarations for the INetCfg network configuration API that NetCfg calls.

    [ComImport, Guid("C0E8AE93-306E-11D1-AACF-00805FC1270E"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface INetCfg
    {
        /// <summary>
        /// IUnknown interfaces are called by vtable slot, so methods must keep the native order;
        /// none may be removed or reordered. PreserveSig returns the HRESULT as an int instead of
        /// throwing, so callers must check it, 0 being S_OK.
        /// </summary>
        [PreserveSig] int Initialize(IntPtr pvReserved);
        [PreserveSig] int Uninitialize();
        [PreserveSig] int Apply();
        [PreserveSig] int Cancel();
        /// <summary>
        /// The class GUID goes by reference; INetCfg_Guid holds the one used here.
        /// </summary>
        [PreserveSig] int EnumComponents(ref Guid pguidClass, out IEnumNetCfgComponent ppenumComponent);
        [PreserveSig] int FindComponent([MarshalAs(UnmanagedType.LPWStr)] string pszwInfId, out INetCfgComponent pComponent);
        /// <summary>
        /// riid must be IID_INetCfgClass so that the returned pointer really is an INetCfgClass.
        /// </summary>
        [PreserveSig] int QueryNetCfgClass(ref Guid pguidClass, ref Guid riid, out INetCfgClass ppvObject);
    }

    [ComImport, Guid("C0E8AE97-306E-11D1-AACF-00805FC1270E"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface INetCfgClass
    {
        [PreserveSig] int FindComponent([MarshalAs(UnmanagedType.LPWStr)] string pszwInfId, out INetCfgComponent ppnccItem);
        [PreserveSig] int EnumComponents(out IEnumNetCfgComponent ppenumComponent);
    }

    [ComImport, Guid("C0E8AE92-306E-11D1-AACF-00805FC1270E"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IEnumNetCfgComponent
    {
        /// <summary>
        /// Only one out element is declared, so celt must be 1; at the end it returns S_FALSE (1)
        /// with pceltFetched 0.
        /// </summary>
        [PreserveSig] int Next(int celt, out INetCfgComponent rgelt, out int pceltFetched);
        [PreserveSig] int Skip(int celt);
        [PreserveSig] int Reset();
    }

    [ComImport, Guid("C0E8AE99-306E-11D1-AACF-00805FC1270E"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface INetCfgComponent
    {
        /// <summary>
        /// Strings come back as LPWStr; the marshaller copies each and frees the native buffer with
        /// CoTaskMemFree.
        /// </summary>
        [PreserveSig] int GetDisplayName([MarshalAs(UnmanagedType.LPWStr)] out string ppszwDisplayName);
        [PreserveSig] int SetDisplayName([MarshalAs(UnmanagedType.LPWStr)] string pszwDisplayName);
        [PreserveSig] int GetHelpText([MarshalAs(UnmanagedType.LPWStr)] out string pszwHelpText);
        [PreserveSig] int GetId([MarshalAs(UnmanagedType.LPWStr)] out string ppszwId);
        /// <summary>
        /// Characteristics and device status arrive as raw bit fields.
        /// </summary>
        [PreserveSig] int GetCharacteristics(out uint pdwCharacteristics);
        [PreserveSig] int GetInstanceGuid(out Guid pGuid);
        [PreserveSig] int GetPnpDevNodeId([MarshalAs(UnmanagedType.LPWStr)] out string ppszwDevNodeId);
        [PreserveSig] int GetClassGuid(out Guid pGuid);
        [PreserveSig] int GetBindName([MarshalAs(UnmanagedType.LPWStr)] out string ppszwBindName);
        [PreserveSig] int GetDeviceStatus(out uint pulStatus);
        /// <summary>
        /// The registry handle is returned unwrapped; the caller owns it and must close it.
        /// </summary>
        [PreserveSig] int OpenParamKey(out IntPtr phkey);
    }

    public static class INetCfg_Guid
    {
        /// <summary>
        /// Class ID of the configuration object, created first and then queried for INetCfg.
        /// </summary>
        public static Guid CLSID_CNetCfg = new Guid("5B035261-40F9-11D1-AAEC-00805FC1270E");
        /// <summary>
        /// Must equal the Guid attributes on INetCfg and INetCfgClass; these fields serve calls
        /// that take an IID.
        /// </summary>
        public static Guid IID_INetCfg = new Guid("C0E8AE93-306E-11D1-AACF-00805FC1270E");
        public static Guid IID_INetCfgClass = new Guid("C0E8AE97-306E-11D1-AACF-00805FC1270E");
        public static Guid IID_DevClassNet = new Guid("4D36E972-E325-11CE-BFC1-08002BE10318");
    }

    // COM interop declarations for the shell link object that LeafShortcut writes .lnk files with.

    [ComImport, Guid("000214F9-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IShellLink
    {
        /// <summary>
        /// Vtable order as in the native interface, ending with SetPath. Without PreserveSig a
        /// failing HRESULT throws COMException. Each StringBuilder needs at least the capacity
        /// passed with it.
        /// </summary>
        void GetPath([Out, MarshalAs(UnmanagedType.LPWStr)] System.Text.StringBuilder pszFile, int cchMaxPath, IntPtr pfd, int fFlags);
        void GetIDList(out IntPtr ppidl);
        void SetIDList(IntPtr pidl);
        void GetDescription([Out, MarshalAs(UnmanagedType.LPWStr)] System.Text.StringBuilder pszName, int cchMaxName);
        void SetDescription([MarshalAs(UnmanagedType.LPWStr)] string pszName);
        void GetWorkingDirectory([Out, MarshalAs(UnmanagedType.LPWStr)] System.Text.StringBuilder pszDir, int cchMaxPath);
        void SetWorkingDirectory([MarshalAs(UnmanagedType.LPWStr)] string pszDir);
        void GetArguments([Out, MarshalAs(UnmanagedType.LPWStr)] System.Text.StringBuilder pszArgs, int cchMaxPath);
        void SetArguments([MarshalAs(UnmanagedType.LPWStr)] string pszArgs);
        void GetHotkey(out short pwHotkey);
        void SetHotkey(short wHotkey);
        void GetShowCmd(out int piShowCmd);
        void SetShowCmd(int iShowCmd);
        void GetIconLocation([Out, MarshalAs(UnmanagedType.LPWStr)] System.Text.StringBuilder pszIconPath, int cchIconPath, out int piIcon);
        void SetIconLocation([MarshalAs(UnmanagedType.LPWStr)] string pszIconPath, int iIcon);
        void SetRelativePath([MarshalAs(UnmanagedType.LPWStr)] string pszPathRel, int dwReserved);
        void Resolve(IntPtr hwnd, int fFlags);
        void SetPath([MarshalAs(UnmanagedType.LPWStr)] string pszFile);
    }

    [ComImport, Guid("0000010B-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IPersistFile
    {
        void GetClassID(out Guid pClassID);
        /// <summary>
        /// 0 (S_OK) when changed since the last save, 1 (S_FALSE) otherwise; an int because S_FALSE
        /// is a success code.
        /// </summary>
        [PreserveSig] int IsDirty();
        void Load([MarshalAs(UnmanagedType.LPWStr)] string pszFileName, int dwMode);
        /// <summary>
        /// fRemember is marshalled as a 4-byte Win32 BOOL.
        /// </summary>
        void Save([MarshalAs(UnmanagedType.LPWStr)] string pszFileName, [MarshalAs(UnmanagedType.Bool)] bool fRemember);
    }

    /// <summary>
    /// new ShellLink() creates the COM object; casting it to IShellLink or IPersistFile queries for
    /// that interface.
    /// </summary>
    [ComImport, Guid("00021401-0000-0000-C000-000000000046")]
    public class ShellLink { }
}
