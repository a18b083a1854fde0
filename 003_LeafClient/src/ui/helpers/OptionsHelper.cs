using System;
using System.Net;

using ObdaRa.Utils;
using p2pclient;

namespace LeafClient.ui.helpers
{
    /// <summary>
    /// The client's options: the saved Options, whose connection settings are handed to the P2P
    /// engine when the helper is made and each time the options are saved.
    /// </summary>
    public class OptionsHelper : IOptions
    {
        private Options options;
        private P2PClientManager p2pClient;

        public OptionsHelper(P2PClientManager p2pClient)
        {
            this.p2pClient = p2pClient;
            options = Options.Initialize();
            // This handler is attached before the first push, so every later change to the options
            // reaches the engine again.
            options.Changed += new OptionsEvent(options_Changed);
            // The engine gets the saved settings as soon as the helper exists, not only after the
            // first save.
            ApplyToEngine();
        }

        private void options_Changed(object sender, EventArgs args)
        {
            ApplyToEngine();
        }

        /// <summary>
        /// Firewall, retry, encryption and device settings as peer parameters, the proxy as
        /// engine parameters.
        /// </summary>
        private void ApplyToEngine()
        {
            // The engine takes switches as numbers: 1 for on, 0 for off.
            p2pClient.SetP2PParam(P2PClientManager.P2PPARAM_ENCRYPTION, Encryption ? 1 : 0);
            p2pClient.SetP2PParam(P2PClientManager.P2PPARAM_FW_NAME, Make);
            p2pClient.SetP2PParam(P2PClientManager.P2PPARAM_FW_MODEL, Model);
            // Convert.ToInt32 turns a null string into 0 but throws FormatException on an empty or
            // non-numeric one, so a bad saved value throws here.
            p2pClient.SetP2PParam(P2PClientManager.P2PPARAM_FW_NUM, Convert.ToInt32(FireWall_Num));
            p2pClient.SetP2PParam(P2PClientManager.P2PPARAM_NUM_CONNECTION_TRIES, Convert.ToInt32(Retries_Num));
            // The port is parsed only while forwarding is on; otherwise 0 goes to the engine and
            // Port is not read at all.
            p2pClient.SetP2PParam(P2PClientManager.P2PPARAM_FWD_PORT, Port_frwrd ? Convert.ToInt32(Port) : 0);
            p2pClient.SetP2PParam(P2PClientManager.P2PPARAM_RESCAN_DEVS, EnableRescanDevLst ? 1 : 0);
            p2pClient.SetP2PParam(P2PClientManager.P2PPARAM_REUSE_CONNECTION_METHOD, EnableReuseConn ? 1 : 0);
            // The proxy goes last and is handled by its own rules.
            SetProxyOptions();
        }

        /// <summary>
        /// The first proxy found among SOCKS5, SOCKS4 and HTTP goes to the engine, with the account
        /// when it is enabled; with no proxy the engine's proxy parameters are cleared.
        /// </summary>
        public void SetProxyOptions()
        {
            // These two arrays run in parallel: types[i] matches engineTypes[i]. Their order is
            // the priority, so SOCKS5 beats SOCKS4, which beats HTTP.
            ProxyType[] types = { ProxyType.Socks5, ProxyType.Socks4, ProxyType.Http };
            int[] engineTypes = { P2PClientManager.PROXY_TYPE_SOCK5, P2PClientManager.PROXY_TYPE_SOCK4, P2PClientManager.PROXY_TYPE_HTTP };
            for (int i = 0; i < types.Length; i++)
            {
                // When neither detection mode is on, the one-element array fails the pair test
                // below, so every type is skipped and the proxy is cleared.
                string[] adrPort = (AutoDetect || ManuallyDetect) ? GetUserProxySettings(types[i]) : new string[] { string.Empty };
                // A type counts only with an address and port pair and a non-empty address. A
                // non-numeric port then throws in Convert.ToInt32.
                if (adrPort.Length == 2 && adrPort[0] != string.Empty)
                {
                    P2PClientManager.SetParam(P2PClientManager.PARAM_PROXY_TYPE, engineTypes[i]);
                    P2PClientManager.SetParam(P2PClientManager.PARAM_PROXY_HOST, adrPort[0]);
                    P2PClientManager.SetParam(P2PClientManager.PARAM_PROXY_PORT, Convert.ToInt32(adrPort[1]));
                    // With the account switched off, user and password are set to null, so
                    // credentials from an earlier call don't stay with the engine.
                    P2PClientManager.SetParam(P2PClientManager.PARAM_PROXY_USER, EnableProxyAccount ? ProxyUser : null);
                    P2PClientManager.SetParam(P2PClientManager.PARAM_PROXY_PASSWORD, EnableProxyAccount ? ProxyPassword : null);
                    // The first match ends the search; lower-priority types are never asked.
                    return;
                }
            }
            // No proxy found: all five proxy parameters are cleared, so a proxy set by an earlier
            // call doesn't linger.
            P2PClientManager.SetParam(P2PClientManager.PARAM_PROXY_TYPE, null);
            P2PClientManager.SetParam(P2PClientManager.PARAM_PROXY_HOST, null);
            P2PClientManager.SetParam(P2PClientManager.PARAM_PROXY_PORT, null);
            P2PClientManager.SetParam(P2PClientManager.PARAM_PROXY_USER, null);
            P2PClientManager.SetParam(P2PClientManager.PARAM_PROXY_PASSWORD, null);
        }

        public void SaveOptions() { options.SaveOptions(); }
        public string[] GetUserProxySettings(ProxyType type) { return options.GetUserProxySettings(type); }

        public void Dispose()
        {
            // A new delegate instance still removes the handler, because delegates compare by
            // target and method.
            options.Changed -= new OptionsEvent(options_Changed);
            options.Dispose();
        }

        #region Properties
        public string Make { get { return options.Make; } set { options.Make = value; } }
        public string Model { get { return options.Model; } set { options.Model = value; } }
        public string FireWall_Num { get { return options.FireWall_Num; } set { options.FireWall_Num = value; } }
        public string Retries_Num { get { return options.Retries_Num; } set { options.Retries_Num = value; } }
        public string Protocol { get { return options.Protocol; } set { options.Protocol = value; } }
        public string Port { get { return options.Port; } set { options.Port = value; } }
        public string Priority { get { return options.Priority; } set { options.Priority = value; } }
        public bool Port_frwrd { get { return options.Port_frwrd; } set { options.Port_frwrd = value; } }
        public bool AutoDetect { get { return options.AutoDetect; } set { options.AutoDetect = value; } }
        public bool ManuallyDetect { get { return options.ManuallyDetect; } set { options.ManuallyDetect = value; } }
        public IWebProxy WebProxy { get { return options.WebProxy; } }
        public string HttpProxyAddress { get { return options.HttpProxyAddress; } set { options.HttpProxyAddress = value; } }
        public string HttpProxyPort { get { return options.HttpProxyPort; } set { options.HttpProxyPort = value; } }
        public string HttpsProxyAddress { get { return options.HttpsProxyAddress; } set { options.HttpsProxyAddress = value; } }
        public string HttpsProxyPort { get { return options.HttpsProxyPort; } set { options.HttpsProxyPort = value; } }
        public string Socks4ProxyAddress { get { return options.Socks4ProxyAddress; } set { options.Socks4ProxyAddress = value; } }
        public string Socks4ProxyPort { get { return options.Socks4ProxyPort; } set { options.Socks4ProxyPort = value; } }
        public string Socks5ProxyAddress { get { return options.Socks5ProxyAddress; } set { options.Socks5ProxyAddress = value; } }
        public string Socks5ProxyPort { get { return options.Socks5ProxyPort; } set { options.Socks5ProxyPort = value; } }
        public string ProxyUser { get { return options.ProxyUser; } set { options.ProxyUser = value; } }
        public string ProxyPassword { get { return options.ProxyPassword; } set { options.ProxyPassword = value; } }
        public bool EnableProxyAccount { get { return options.EnableProxyAccount; } set { options.EnableProxyAccount = value; } }
        public bool PreviousSModeLeaf { get { return options.PreviousSModeLeaf; } set { options.PreviousSModeLeaf = value; } }
        public bool PreviousSModeService { get { return options.PreviousSModeService; } }
        public bool Encryption { get { return options.Encryption; } set { options.Encryption = value; } }
        public bool EnableFireWall { get { return options.EnableFireWall; } set { options.EnableFireWall = value; } }
        public bool EnableNotificatioin { get { return options.EnableNotificatioin; } set { options.EnableNotificatioin = value; } }
        public bool EnableRescanDevLst { get { return options.EnableRescanDevLst; } set { options.EnableRescanDevLst = value; } }
        public bool EnableReuseConn { get { return options.EnableReuseConn; } set { options.EnableReuseConn = value; } }
        #endregion

        /// <summary>
        /// Handlers attach to the Options event itself. Dispose removes only this helper's own
        /// handler, so callers must remove theirs.
        /// </summary>
        public event OptionsEvent Changed
        {
            add { options.Changed += value; }
            remove { options.Changed -= value; }
        }
    }
}
