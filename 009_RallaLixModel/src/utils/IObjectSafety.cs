using System;
using System.Runtime.InteropServices;

namespace RallaLix.Model.utils
{
    /// <summary>
    /// The COM interface through which a script host (a browser) asks a control whether it is
    /// safe for untrusted callers (INTERFACESAFE_FOR_UNTRUSTED_CALLER = 1) and untrusted data
    /// (INTERFACESAFE_FOR_UNTRUSTED_DATA = 2).
    /// </summary>
    [ComImport]
    [Guid("CB5BDC81-93C1-11CF-8F20-00805F2CD064")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IObjectSafety
    {
        [PreserveSig]
        int GetInterfaceSafetyOptions(ref Guid riid, ref int pdwSupportedOptions, ref int pdwEnabledOptions);

        [PreserveSig]
        int SetInterfaceSafetyOptions(ref Guid riid, int dwOptionSetMask, int dwEnabledOptions);
    }
}
