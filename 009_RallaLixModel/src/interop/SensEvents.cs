using System;
using System.Runtime.InteropServices;

// COM interop declarations for the System Event Notification Service (SENS) interfaces that
// SensMonitor implements as an event sink.
namespace SensEvents
{
    /// <summary>
    /// Sequential layout mirrors the native struct: four 32-bit fields, 16 bytes, and dwSize
    /// carries that size.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct SENS_QOCINFO
    {
        public uint dwSize;
        public uint dwFlags;
        public uint dwOutSpeed;
        public uint dwInSpeed;
    }

    [ComImport, Guid("D597BAB3-5B9F-11D1-8DD2-00AA004ABD5E"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface ISensLogon
    {
        void Logon([MarshalAs(UnmanagedType.BStr)] string bstrUserName);
        void Logoff([MarshalAs(UnmanagedType.BStr)] string bstrUserName);
        void StartShell([MarshalAs(UnmanagedType.BStr)] string bstrUserName);
        void DisplayLock([MarshalAs(UnmanagedType.BStr)] string bstrUserName);
        void DisplayUnlock([MarshalAs(UnmanagedType.BStr)] string bstrUserName);
        void StartScreenSaver([MarshalAs(UnmanagedType.BStr)] string bstrUserName);
        void StopScreenSaver([MarshalAs(UnmanagedType.BStr)] string bstrUserName);
    }

    [ComImport, Guid("D597BAB1-5B9F-11D1-8DD2-00AA004ABD5E"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface ISensNetwork
    {
        /// <summary>
        /// The QOC variants carry link speeds in the struct; the NoQOCInfo variants arrive when
        /// SENS has none.
        /// </summary>
        void ConnectionMade([MarshalAs(UnmanagedType.BStr)] string bstrConnection, uint ulType, ref SENS_QOCINFO lpQOCInfo);
        void ConnectionMadeNoQOCInfo([MarshalAs(UnmanagedType.BStr)] string bstrConnection, uint ulType);
        void ConnectionLost([MarshalAs(UnmanagedType.BStr)] string bstrConnection, uint ulType);
        void DestinationReachable([MarshalAs(UnmanagedType.BStr)] string bstrDestination, [MarshalAs(UnmanagedType.BStr)] string bstrConnection, uint ulType, ref SENS_QOCINFO lpQOCInfo);
        void DestinationReachableNoQOCInfo([MarshalAs(UnmanagedType.BStr)] string bstrDestination, [MarshalAs(UnmanagedType.BStr)] string bstrConnection, uint ulType);
    }
}
