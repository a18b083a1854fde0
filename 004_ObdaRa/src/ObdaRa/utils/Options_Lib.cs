/*
 * Defines the contract for connection, firewall and proxy options, a proxy-type enum and a
 * delegate for change notifications.
 */
using System;
using System.Windows.Forms;
using System.Net;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using Microsoft.Win32;
using ObdaRa.Utils;
using LeafModelBase;
namespace ObdaRa.Utils
{
    /// <summary>
    /// Has the same shape as EventHandler, so handlers for Changed take a sender and EventArgs.
    /// </summary>
    public delegate void OptionsEvent(object sender, EventArgs args);
    #region Proxy Types
    public enum ProxyType
    {
        Http,
        Https,
        Socks4,
        Socks5,
        Socks
    }
    #endregion

    public interface IOptions : IDisposable
    {
        void SaveOptions();
        void SetProxyOptions();
        /// <summary>
        /// The ProxyType argument selects which proxy kind's user settings are returned as strings.
        /// </summary>
        string[] GetUserProxySettings(ProxyType type);

        #region Properties
        string Make { get; set; }  
        string Model { get; set; }
        /// <summary>
        /// Counts and the port are typed as strings, so callers must parse them and handle text
        /// that is not a number.
        /// </summary>
        string FireWall_Num { get; set; }
        string Retries_Num { get; set; }
        string Protocol { get; set; }
        string Port { get; set; }
        string Priority { get; set; }
        bool Port_frwrd { get; set; }
        bool AutoDetect { get; set; }
        bool ManuallyDetect { get; set; }
        /// <summary>
        /// Get-only, unlike the proxy address, port and account properties, which each have
        /// setters.
        /// </summary>
        IWebProxy WebProxy { get; }
        string HttpProxyAddress { get; set; }
        string HttpProxyPort { get; set; }
        string HttpsProxyAddress { get; set; }
        string HttpsProxyPort { get; set; }
        string Socks4ProxyAddress { get; set; }
        string Socks4ProxyPort { get; set; }
        string Socks5ProxyAddress { get; set; }
        string Socks5ProxyPort { get; set; }
        string ProxyUser { get; set; }
        string ProxyPassword { get; set; }
        bool EnableProxyAccount { get; set; }
        bool PreviousSModeLeaf { get; set; }
        /// <summary>
        /// Only a getter, unlike PreviousSModeLeaf, so this interface gives callers no way to
        /// change it.
        /// </summary>
        bool PreviousSModeService { get; }
        bool Encryption { get; set; }
        bool EnableFireWall { get; set; }
        bool EnableNotificatioin { get; set; }
        bool EnableRescanDevLst { get; set; }
        bool EnableReuseConn { get; set; }
        #endregion

        #region Events
        /// <summary>
        /// Uses the OptionsEvent delegate declared above.
        /// </summary>
        event OptionsEvent Changed;
        #endregion
    }
}
