using System;
using System.Net;
using Microsoft.Win32;

namespace RallaLix.Model.utils
{
    /// <summary>
    /// The browser's proxy settings (the user's Internet Settings in the registry) and the proxy
    /// the system picks for an address.
    /// </summary>
    public class AutomaticProxy
    {
        private const string InternetSettingsKey = @"Software\Microsoft\Windows\CurrentVersion\Internet Settings";

        private bool proxyEnabled;
        private string proxyServer = string.Empty;
        private bool autoDetect;

        public static AutomaticProxy GetProxyFromIESettings()
        {
            AutomaticProxy proxy = new AutomaticProxy();
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(InternetSettingsKey))
            {
                if (key != null)
                {
                    proxy.proxyEnabled = Convert.ToInt32(key.GetValue("ProxyEnable", 0)) != 0;
                    proxy.proxyServer = (key.GetValue("ProxyServer", string.Empty) as string) ?? string.Empty;
                }
            }
            return proxy;
        }

        public bool IsDefaultIEProxy
        {
            get { return proxyEnabled && !StringUtils.IsEmpty(proxyServer); }
        }

        /// <summary>
        /// "http=h:p;https=h:p;socks=h:p" or a bare "h:p".
        /// </summary>
        public string DefaultProxy
        {
            get { return proxyServer; }
        }

        public bool AutoDetectSettings
        {
            get { return autoDetect; }
            set { autoDetect = value; }
        }

        /// <summary>
        /// The proxy to reach the destination through; the destination itself when it is reached
        /// directly.
        /// </summary>
        public Uri GetProxy(Uri destination)
        {
            IWebProxy system = autoDetect ? WebRequest.GetSystemWebProxy() : null;
            if (system == null || system.IsBypassed(destination))
                return destination;
            return system.GetProxy(destination) ?? destination;
        }
    }
}
