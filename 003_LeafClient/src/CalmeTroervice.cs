using System;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

using LeafClient.CalmeTrovc;

namespace LeafClient
{
    /// <summary>
    /// The proxy of the datastore web service (SOAP, rpc/encoded). The service lives beside the
    /// config service: its address is "CalmeTroService" relative to the NorvaLor setting
    /// CONFIG_SERVER.
    /// </summary>
    [WebServiceBinding(Name = "CalmeTroServiceSoapBinding", Namespace = CalmeTroervice.NS)]
    [SoapInclude(typeof(Notification))]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class CalmeTroervice : SoapHttpClientProtocol
    {
        public const string NS = "urn:com.calmetro.websvc.ds.v2.notification";

        public CalmeTroervice()
        {
            this.Url = new Uri(new Uri(NorvaLor.Properties.Settings.Default.CONFIG_SERVER), "CalmeTroService").ToString();
        }

        /// <summary>
        /// Creates the account; false when the user id is taken.
        /// </summary>
        [SoapRpcMethod("", RequestNamespace = NS, ResponseNamespace = NS)]
        public bool signup(Contact contact, string password)
        {
            object[] results = this.Invoke("signup", new object[] { contact, password });
            return (bool)results[0];
        }

        /// <summary>
        /// The user's own contact, or null when the user id or the password is wrong. ip is the
        /// client's address, which look-ups and network listings give the other users.
        /// </summary>
        [SoapRpcMethod("", RequestNamespace = NS, ResponseNamespace = NS)]
        public Contact login(string username, string password, string ip)
        {
            object[] results = this.Invoke("login", new object[] { username, password, ip });
            return (Contact)results[0];
        }

        /// <summary>
        /// The users matching the one key given in contact: username, fname and lname, or email.
        /// </summary>
        [SoapRpcMethod("", RequestNamespace = NS, ResponseNamespace = NS)]
        public Contact[] lookupContacts(Contact contact)
        {
            object[] results = this.Invoke("lookupContacts", new object[] { contact });
            return (Contact[])results[0];
        }

        /// <summary>
        /// Creates the network owned by username; its id.
        /// </summary>
        [SoapRpcMethod("", RequestNamespace = NS, ResponseNamespace = NS)]
        public long createNetwork(string username, string name)
        {
            object[] results = this.Invoke("createNetwork", new object[] { username, name });
            return (long)results[0];
        }

        /// <summary>
        /// Invites the user member to the network.
        /// </summary>
        [SoapRpcMethod("", RequestNamespace = NS, ResponseNamespace = NS)]
        public bool inviteMember(long network, string username, string member)
        {
            object[] results = this.Invoke("inviteMember", new object[] { network, username, member });
            return (bool)results[0];
        }

        /// <summary>
        /// Invites the e-mail address member, which has no account, to the network.
        /// </summary>
        [SoapRpcMethod("", RequestNamespace = NS, ResponseNamespace = NS)]
        public bool inviteMemberByEmail(long network, string username, string member)
        {
            object[] results = this.Invoke("inviteMemberByEmail", new object[] { network, username, member });
            return (bool)results[0];
        }

        [SoapRpcMethod("", RequestNamespace = NS, ResponseNamespace = NS)]
        public bool acceptNetwork(long network, string username)
        {
            object[] results = this.Invoke("acceptNetwork", new object[] { network, username });
            return (bool)results[0];
        }

        [SoapRpcMethod("", RequestNamespace = NS, ResponseNamespace = NS)]
        public bool declineNetwork(long network, string username)
        {
            object[] results = this.Invoke("declineNetwork", new object[] { network, username });
            return (bool)results[0];
        }

        /// <summary>
        /// The owner username deletes the network.
        /// </summary>
        [SoapRpcMethod("", RequestNamespace = NS, ResponseNamespace = NS)]
        public bool deleteNetwork(long network, string username)
        {
            object[] results = this.Invoke("deleteNetwork", new object[] { network, username });
            return (bool)results[0];
        }

        /// <summary>
        /// member leaves the network.
        /// </summary>
        [SoapRpcMethod("", RequestNamespace = NS, ResponseNamespace = NS)]
        public bool deleteMember(long network, string username, string member)
        {
            object[] results = this.Invoke("deleteMember", new object[] { network, username, member });
            return (bool)results[0];
        }

        /// <summary>
        /// The networks the user has joined, with their members.
        /// </summary>
        [SoapRpcMethod("", RequestNamespace = NS, ResponseNamespace = NS)]
        public Network[] getNetworks(string username)
        {
            object[] results = this.Invoke("getNetworks", new object[] { username });
            return (Network[])results[0];
        }

        /// <summary>
        /// What other users (and this user elsewhere) did that concerns the user, since the last
        /// call, oldest first.
        /// </summary>
        [SoapRpcMethod("", RequestNamespace = NS, ResponseNamespace = NS)]
        public Notification[] getNotifications(string username)
        {
            object[] results = this.Invoke("getNotifications", new object[] { username });
            return (Notification[])results[0];
        }
    }
}
