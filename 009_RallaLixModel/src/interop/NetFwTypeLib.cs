using System;
using System.Collections;
using System.Runtime.InteropServices;

// COM interop declarations for the Windows Firewall type library (FirewallAPI.dll), with the
// members FwMgr (009) and FwMgr6 (001) call. Without Windows, creating the coclasses fails and the
// callers' own error paths run.
namespace NetFwTypeLib
{
    /// <summary>
    /// The values are the firewall API's own numbers and go to COM unchanged, so they must not be
    /// renumbered.
    /// </summary>
    public enum NET_FW_SCOPE_ { NET_FW_SCOPE_ALL = 0, NET_FW_SCOPE_LOCAL_SUBNET = 1, NET_FW_SCOPE_CUSTOM = 2 }
    public enum NET_FW_IP_VERSION_ { NET_FW_IP_VERSION_V4 = 0, NET_FW_IP_VERSION_V6 = 1, NET_FW_IP_VERSION_ANY = 2 }
    public enum NET_FW_PROFILE_TYPE_ { NET_FW_PROFILE_DOMAIN = 0, NET_FW_PROFILE_STANDARD = 1, NET_FW_PROFILE_CURRENT = 2 }
    public enum NET_FW_SERVICE_TYPE_ { NET_FW_SERVICE_FILE_AND_PRINT = 0, NET_FW_SERVICE_UPNP = 1, NET_FW_SERVICE_REMOTE_DESKTOP = 2 }
    /// <summary>
    /// 6 is TCP, 17 UDP, 256 any. INetFwRule.Protocol is an int, so cast when setting it.
    /// </summary>
    public enum NET_FW_IP_PROTOCOL_ { NET_FW_IP_PROTOCOL_TCP = 6, NET_FW_IP_PROTOCOL_UDP = 17, NET_FW_IP_PROTOCOL_ANY = 256 }
    public enum NET_FW_ACTION_ { NET_FW_ACTION_BLOCK = 0, NET_FW_ACTION_ALLOW = 1 }

    /// <summary>
    /// Dispatch interfaces are called by DispId, not by slot, so only members in use are declared
    /// and their order is free. Each DispId must match the type library.
    /// </summary>
    [ComImport, Guid("B5E64FFA-C2C5-444E-A301-FB5E00018050"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface INetFwAuthorizedApplication
    {
        [DispId(1)] string Name { get; set; }
        [DispId(2)] string ProcessImageFileName { get; set; }
        [DispId(3)] NET_FW_IP_VERSION_ IpVersion { get; set; }
        [DispId(4)] NET_FW_SCOPE_ Scope { get; set; }
        [DispId(5)] string RemoteAddresses { get; set; }
        [DispId(6)] bool Enabled { get; set; }
    }

    [ComImport, Guid("644EFD52-CCF9-486C-97A2-39F352570B30"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface INetFwAuthorizedApplications : IEnumerable
    {
        [DispId(2)] void Add(INetFwAuthorizedApplication app);
    }

    [ComImport, Guid("79FD57C8-908E-4A36-9888-D5B3F0A444CF"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface INetFwService
    {
        [DispId(7)] bool Enabled { get; set; }
    }

    [ComImport, Guid("79649BB4-903E-421B-94C9-79848E79F6EE"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface INetFwServices
    {
        /// <summary>
        /// The service of that type within this profile; setting its Enabled changes the firewall.
        /// </summary>
        [DispId(2)] INetFwService Item(NET_FW_SERVICE_TYPE_ svcType);
    }

    [ComImport, Guid("174A0DDA-E9F9-449D-993B-21AB667CA456"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface INetFwProfile
    {
        [DispId(9)] INetFwServices Services { get; }
        [DispId(10)] INetFwAuthorizedApplications AuthorizedApplications { get; }
    }

    [ComImport, Guid("D46D2478-9AC9-4008-9DC7-5563CE5536CC"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface INetFwPolicy
    {
        /// <summary>
        /// NET_FW_PROFILE_CURRENT asks for whichever profile is active.
        /// </summary>
        [DispId(2)] INetFwProfile GetProfileByType(NET_FW_PROFILE_TYPE_ profileType);
    }

    [ComImport, Guid("F7898AF5-CAC4-4632-A2EC-DA06E5111AF2"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface INetFwMgr
    {
        [DispId(1)] INetFwPolicy LocalPolicy { get; }
    }

    [ComImport, Guid("AF230D27-BABA-4E42-ACED-F524F22CFCE2"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface INetFwRule
    {
        [DispId(1)] string Name { get; set; }
        [DispId(3)] string ApplicationName { get; set; }
        [DispId(5)] int Protocol { get; set; }
        [DispId(15)] string Grouping { get; set; }
        /// <summary>
        /// A bit mask of profiles, kept as a plain int.
        /// </summary>
        [DispId(16)] int Profiles { get; set; }
        [DispId(14)] bool Enabled { get; set; }
        [DispId(18)] NET_FW_ACTION_ Action { get; set; }
    }

    [ComImport, Guid("9C4C6277-5027-441E-AFAE-CA1F542DA009"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface INetFwRules
    {
        [DispId(2)] void Add(INetFwRule rule);
    }

    [ComImport, Guid("98325047-C671-4174-8D81-DEFCD3F03186"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface INetFwPolicy2
    {
        [DispId(7)] INetFwRules Rules { get; }
    }

    /// <summary>
    /// Creating these needs the firewall's COM registration; the instance is then cast to INetFwMgr
    /// or INetFwAuthorizedApplication.
    /// </summary>
    [ComImport, Guid("304CE942-6E39-40D8-943A-B913C40C9CD4")]
    public class NetFwMgr { }

    [ComImport, Guid("EC9846B3-2762-4A6B-A214-6ACB603462D2")]
    public class NetFwAuthorizedApplication { }
}
