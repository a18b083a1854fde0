/*
 * Reads and changes the TCP/IP settings of network adapters through the WMI class
 * Win32_NetworkAdapterConfiguration. The constructor creates one ManagementClass and an
 * AdapterInfo holding the target service name. Each public method enumerates all instances afresh
 * and picks adapters by comparing their WMI properties with that AdapterInfo. The two getters
 * collect each matching adapter's description and IP addresses. Each setter acts on the first
 * matching adapter only, invokes one WMI method with filled-in parameters, and reports success
 * only when its ReturnValue is 0. Dispose releases the ManagementClass and is also called from the
 * finalizer.
 */
#region

using System;
using System.Collections.Generic;
using System.Management;

#endregion

namespace RallaLix.Model.utils {
    public class NetworkAdapterConfiguration : IDisposable {
        /// <summary>
        /// Created once in the constructor and reused by every query and setter until Dispose
        /// releases it.
        /// </summary>
        protected ManagementClass netAdapterCongigurator;

        /// <summary>
        /// Holds the filter values; the constructor sets only ServiceName, and nothing in this
        /// class assigns MacAddress.
        /// </summary>
        protected AdapterInfo adapterInfo;

        public NetworkAdapterConfiguration(string serviceName) {
            netAdapterCongigurator = new ManagementClass("Win32_NetworkAdapterConfiguration");
            adapterInfo = new AdapterInfo(serviceName);
        }

        /// <summary>
        /// Releases the WMI class when the object is collected, by the same path as an explicit
        /// Dispose call.
        /// </summary>
        ~NetworkAdapterConfiguration() {
            Dispose();
        }

        public List<AdapterInfo> GetIPStaticAddress() {
            var arrAdapterInfo = new List<AdapterInfo>();
            // GetInstances returns one configuration instance per adapter, and all filtering
            // happens in the loop below.
            ManagementObjectCollection nics = netAdapterCongigurator.GetInstances();

            foreach (ManagementObject nic in nics) {
                // Skips adapters with IP disabled. Several adapters may share a service name, so
                // the result can hold more than one entry.
                if ((Boolean) nic["IPEnabled"] == true && (string) nic["ServiceName"] == adapterInfo.ServiceName) {
                    // Description becomes the Name, and the IPAddress array WMI reports is copied
                    // into StaticIpAddress.
                    arrAdapterInfo.Add(new AdapterInfo((string) nic["Description"], (string[]) nic["IPAddress"]));
                }
            }
            return arrAdapterInfo;
        }

        public List<AdapterInfo> GetIPStaticAddressesExceptLeaf() {
            var arrAdapterInfo = new List<AdapterInfo>();
            ManagementObjectCollection nics = netAdapterCongigurator.GetInstances();

            foreach (ManagementObject nic in nics) {
                // Unlike GetIPStaticAddress, this ignores the service name and keeps every
                // IP-enabled adapter whose MACAddress differs from the stored one.
                if ((Boolean) nic["IPEnabled"] == true && (string) nic["MACAddress"] != adapterInfo.MacAddress) {
                    arrAdapterInfo.Add(new AdapterInfo((string) nic["Description"], (string[]) nic["IPAddress"]));
                }
            }
            return arrAdapterInfo;
        }

        /// <summary>
        /// Sets IP properties of the network adapter
        /// </summary>
        /// <param name="ip_address"></param>
        /// <param name="subnet_mask"></param>
        /// <returns></returns>
        public bool SetIP(string ip_address, string subnet_mask) {
            bool ret = false;
            ManagementObjectCollection adapters = netAdapterCongigurator.GetInstances();

            foreach (ManagementObject adapter in adapters) {
                // Matches on ServiceName alone, with no IPEnabled check. The break below means
                // only the first match is changed and any others sharing the name are left as they
                // are.
                if ((string) adapter["ServiceName"] == adapterInfo.ServiceName) {
                    ManagementBaseObject newIP = adapter.GetMethodParameters("EnableStatic");
                    newIP["IPAddress"] = new string[] {ip_address};
                    newIP["SubnetMask"] = new string[] {subnet_mask};

                    ManagementBaseObject setIP = adapter.InvokeMethod("EnableStatic", newIP, null);
                    var enable = setIP.GetPropertyValue("ReturnValue");
                    // Any non-zero WMI return code yields false. If no adapter matches, ret stays
                    // false.
                    ret = Convert.ToInt32(enable) == 0 ? true : false;
                    break;
                }
            }
            return ret;
        }

        /// <summary>
        /// Sets the gateways of the network adapter
        /// </summary>
        /// <param name="gateway"></param>
        /// <returns></returns>
        public bool SetGateway(string gateway, int metric) {
            bool ret = false;
            ManagementObjectCollection adapters = netAdapterCongigurator.GetInstances();

            foreach (ManagementObject adapter in adapters) {
                if ((string) adapter["ServiceName"] == adapterInfo.ServiceName) {
                    ManagementBaseObject setGateway = adapter.GetMethodParameters("SetGateways");
                    setGateway["DefaultIPGateway"] = new string[] {gateway};
                    // GatewayCostMetric is an int array parallel to DefaultIPGateway; new[]
                    // {metric} infers int[], one cost for the one gateway.
                    setGateway["GatewayCostMetric"] = new[] {metric};

                    ManagementBaseObject enableIP = adapter.InvokeMethod("SetGateways", setGateway, null);
                    var enable = enableIP.GetPropertyValue("ReturnValue");
                    ret = Convert.ToInt32(enable) == 0 ? true : false;
                    break;
                }
            }
            return ret;
        }

        /// <summary>
        /// Sets metric for the current network adapter
        /// </summary>
        /// <param name="metric"></param>
        /// <returns></returns>
        public bool SetMetric(int metric) {
            bool ret = false;
            ManagementObjectCollection adapters = netAdapterCongigurator.GetInstances();

            foreach (ManagementObject adapter in adapters) {
                if ((string) adapter["ServiceName"] == adapterInfo.ServiceName) {
                    ManagementBaseObject setMetric = adapter.GetMethodParameters("SetIPConnectionMetric");
                    // Unlike the gateway cost, IPConnectionMetric is a single integer, not an
                    // array.
                    setMetric["IPConnectionMetric"] = metric;
                    ManagementBaseObject enableIP = adapter.InvokeMethod("SetIPConnectionMetric", setMetric, null);

                    var enable = enableIP.GetPropertyValue("ReturnValue");
                    ret = Convert.ToInt32(enable) == 0 ? true : false;
                    break;
                }
            }
            return ret;
        }

        /// <summary>
        /// Sets the specified DNSs to the specified NIC (network adapter)
        /// </summary>
        /// <param name="NIC">network interface</param>
        /// <param name="DNS">minimum 1 dns comma separated</param>
        /// <returns>true if all went ok, false otherwise</returns>
        public bool SetDNS(string NIC, string DNS) {
            bool ret = false;
            ManagementObjectCollection adapters = netAdapterCongigurator.GetInstances();

            foreach (ManagementObject adapter in adapters) {
                // The adapter must be IP-enabled, have the bound service name and have a Caption
                // exactly equal to NIC. Otherwise nothing is changed and false is returned.
                if ((Boolean) adapter["IPEnabled"] == true && (string) adapter["ServiceName"] == adapterInfo.ServiceName && adapter["Caption"].Equals(NIC)) {
                    ManagementBaseObject newDNS = adapter.GetMethodParameters("SetDNSServerSearchOrder");
                    newDNS["DNSServerSearchOrder"] = DNS.Split(',');

                    ManagementBaseObject setDNS = adapter.InvokeMethod("SetDNSServerSearchOrder", newDNS, null);
                    var enable = setDNS.GetPropertyValue("ReturnValue");
                    ret = Convert.ToInt32(enable) == 0 ? true : false;
                    break;
                }
            }
            return ret;
        }

        /// <summary>
        /// Sets the specified WINSs to the specified NIC (network adapter)
        /// </summary>
        /// <param name="NIC">network interface</param>
        /// <param name="priWINS">IP of primary WINS.</param>
        /// <param name="secWINS">IP of secondary WINS.</param>
        /// <returns>true if all went ok, false otherwise</returns>
        public bool SetWINS(string NIC, string priWINS, string secWINS) {
            bool ret = false;
            ManagementObjectCollection adapters = netAdapterCongigurator.GetInstances();

            foreach (ManagementObject adapter in adapters) {
                if ((Boolean) adapter["IPEnabled"] == true && (string) adapter["ServiceName"] == adapterInfo.ServiceName && adapter["Caption"].Equals(NIC)) {
                    ManagementBaseObject newWINS = adapter.GetMethodParameters("SetWINSServer");
                    // Both servers are passed as plain strings rather than arrays.
                    newWINS.SetPropertyValue("WINSPrimaryServer", priWINS);
                    newWINS.SetPropertyValue("WINSSecondaryServer", secWINS);

                    ManagementBaseObject setWINS = adapter.InvokeMethod("SetWINSServer", newWINS, null);
                    var enable = setWINS.GetPropertyValue("ReturnValue");
                    ret = Convert.ToInt32(enable) == 0 ? true : false;
                    break;
                }
            }
            return ret;
        }

        #region Utils

        /// <summary>
        /// Linear scan that returns true at the first property whose Name equals paramName; an
        /// empty collection gives false.
        /// </summary>
        protected bool Contains(PropertyDataCollection collection, string paramName) {
            foreach (PropertyData param in collection) {
                if (param.Name == paramName) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the Value of the first property with that name, or null when absent. A present
        /// property whose Value is null therefore looks the same as a missing one.
        /// </summary>
        protected object GetPropertyValue(PropertyDataCollection collection, string paramName) {
            foreach (PropertyData param in collection) {
                if (param.Name == paramName) {
                    return param.Value;
                }
            }
            return null;
        }


        protected bool Contains(PropertyDataCollection collection, string paramName, string value) {
            foreach (PropertyData param in collection) {
                // The value is compared in its Convert.ToString form, so a numeric 3 matches the
                // string "3".
                if (param.Name == paramName && Convert.ToString(param.Value) == value) {
                    return true;
                }
            }
            return false;
        }

        #endregion

        public void Dispose() {
            if (netAdapterCongigurator != null) netAdapterCongigurator.Dispose();
            // Forces a garbage collection on every Dispose, including the call from the finalizer.
            GC.Collect();
        }
    }
}
