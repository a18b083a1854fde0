/*
 * Holds descriptive data about one network adapter: display name, service name, identifiers, MAC
 * address and a list of IP addresses. The constructors fill different subsets of these fields and
 * chain to one another, so the service name and the address list are each set in one place. An
 * adapter counts as invalid when it has no service name. Dispose only empties the address list.
 */
using System;
using System.Collections.Generic;

namespace RallaLix.Model.utils {
    public class AdapterInfo : IDisposable {
        public string Name = string.Empty;

        public string ServiceName = string.Empty;

        public string PnPId = string.Empty;

        public string BindName = string.Empty;

        public string MacAddress = string.Empty;

        public List<string> StaticIpAddress = new List<string>();

        public AdapterInfo() { }

        public AdapterInfo(string ServiceName) {
            this.ServiceName = ServiceName;
        }

        public AdapterInfo(string Name, List<string> StaticIpAddress) {
            this.Name = Name;
            // AddRange copies the caller's entries into this instance's own list, so later changes
            // to the caller's list or array do not show up here.
            this.StaticIpAddress.AddRange(StaticIpAddress);
        }

        public AdapterInfo(string Name, string[] StaticIpAddress) {
            this.Name = Name;
            this.StaticIpAddress.AddRange(StaticIpAddress);
        }

        public AdapterInfo(string Name, string ServiceName, string PnPId) : this(ServiceName) {
            this.Name = Name;
            this.PnPId = PnPId;
        }

        /// <summary>
        /// Chains through the name and array constructor, so the addresses are copied before
        /// ServiceName and PnPId are set.
        /// </summary>
        public AdapterInfo(string Name, string ServiceName, string PnPId, string[] StaticIpAddress) : this(Name, StaticIpAddress) {
            this.ServiceName = ServiceName;
            this.PnPId = PnPId;
        }

        public bool IsInvalid {
            get { return StringUtils.IsEmpty(ServiceName); }
        }

        #region IDisposable Membres

        public void Dispose() {
            StaticIpAddress.Clear();
        }

        #endregion
    }
}
