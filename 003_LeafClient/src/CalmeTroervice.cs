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
        /// The user's own contact, or null when the user id or the password is wrong.
        /// </summary>
        [SoapRpcMethod("", RequestNamespace = NS, ResponseNamespace = NS)]
        public Contact login(string username, string password)
        {
            object[] results = this.Invoke("login", new object[] { username, password });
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
    }
}
