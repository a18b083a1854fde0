/*
 * Stand-in for the servers the client reaches over HTTP, which can't be had here:
 *  - the CalmeTro datastore web service (SOAP 1.1, rpc/encoded, namespace
 *    urn:com.calmetro.websvc.ds.v2.notification) that 003 LeafClient.CalmeTroervice calls:
 *    signup, login, lookupContacts, and the networks: createNetwork, inviteMember,
 *    inviteMemberByEmail, acceptNetwork, declineNetwork, deleteNetwork, deleteMember,
 *    getNetworks, getNotifications. It keeps the accounts it is given (in the --accounts file,
 *    else in memory) and refuses a wrong password; the networks, their members and the
 *    notifications not yet fetched, computed from what the clients send, beside it (networks.xml
 *    in the accounts file's folder); the address each signed-in user reported at login, which
 *    look-ups and network listings give with the user (no invitation e-mail is sent);
 *  - the config service (NorvaLor setting CONFIG_SERVER): any other GET is answered 200;
 *  - the version file (NorvaLor setting LINK_VERSION_APP): GET /version2.xml serves the
 *    --version-file as it is on disk at the time of the request.
 * It listens on http://127.0.0.1:<port>/ only. Usage:
 *   mono LeafDataStore.exe --port N [--accounts FILE] [--version-file FILE]
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Xml;
using System.Xml.Serialization;

namespace LeafDataStore
{
    /// <summary>
    /// A user as the client's proxy sends and reads it.
    /// </summary>
    [SoapType(Namespace = DataStoreServer.NS)]
    public class Contact
    {
        [SoapElement(IsNullable = true)] public string username;
        [SoapElement(IsNullable = true)] public string fname;
        [SoapElement(IsNullable = true)] public string lname;
        [SoapElement(IsNullable = true)] public string email;
        [SoapElement(IsNullable = true)] public int? userStatus;
        [SoapElement(IsNullable = true)] public string ip;
        [SoapElement(IsNullable = true)] public int? networkStatus;
    }

    /// <summary>
    /// A network as getNetworks lists it: its members with their status in it.
    /// </summary>
    [SoapType(Namespace = DataStoreServer.NS)]
    public class Network
    {
        [SoapElement(IsNullable = true)] public long? id;
        [SoapElement(IsNullable = true)] public string name;
        [SoapElement(IsNullable = true)] public string owner;
        [SoapElement(IsNullable = true)] public Contact[] members;
    }

    // The notifications, in the client's class tree (003 CalmeTrovc): username is the user who
    // acted, network the network's id, member the user acted on.
    [SoapType(Namespace = DataStoreServer.NS)]
    [SoapInclude(typeof(NetworkNotification)), SoapInclude(typeof(NetworkMemberNotification)), SoapInclude(typeof(DeleteNetworkNotification)),
     SoapInclude(typeof(InviteNetworkNotification)), SoapInclude(typeof(AddNetworkMemberNotification)), SoapInclude(typeof(UpdateMemberContactNotification)),
     SoapInclude(typeof(DeclineNetworkInviteNotification)), SoapInclude(typeof(DeleteNetworkMemberNotification))]
    [XmlInclude(typeof(DeleteNetworkNotification)), XmlInclude(typeof(InviteNetworkNotification)), XmlInclude(typeof(AddNetworkMemberNotification)),
     XmlInclude(typeof(UpdateMemberContactNotification)), XmlInclude(typeof(DeclineNetworkInviteNotification)), XmlInclude(typeof(DeleteNetworkMemberNotification))]
    public abstract class Notification
    {
        [SoapElement(IsNullable = true)] public long? id;
        [SoapElement(IsNullable = true)] public int? type;
        [SoapElement(IsNullable = true)] public string username;
    }

    [SoapType(Namespace = DataStoreServer.NS)]
    public abstract class NetworkNotification : Notification
    {
        [SoapElement(IsNullable = true)] public long? network;
    }

    [SoapType(Namespace = DataStoreServer.NS)]
    public abstract class NetworkMemberNotification : NetworkNotification
    {
        [SoapElement(IsNullable = true)] public string member;
    }

    /// <summary>
    /// The owner deleted the network.
    /// </summary>
    [SoapType(Namespace = DataStoreServer.NS)]
    public class DeleteNetworkNotification : NetworkNotification { }

    /// <summary>
    /// The user is invited to the network, whose joined members are listed.
    /// </summary>
    [SoapType(Namespace = DataStoreServer.NS)]
    public class InviteNetworkNotification : NetworkNotification
    {
        [SoapElement(IsNullable = true)] public string name;
        [SoapElement(IsNullable = true)] public string owner;
        [SoapElement(IsNullable = true)] public Contact[] members;
    }

    /// <summary>
    /// member (contact) is now in the network: invited (to the owner) or joined (to the others);
    /// to member itself, the network it just created.
    /// </summary>
    [SoapType(Namespace = DataStoreServer.NS)]
    public class AddNetworkMemberNotification : NetworkMemberNotification
    {
        [SoapElement(IsNullable = true)] public string name;
        [SoapElement(IsNullable = true)] public string owner;
        [SoapElement(IsNullable = true)] public Contact contact;
    }

    /// <summary>
    /// member's status in the network changed (to the owner: the invitation was accepted).
    /// </summary>
    [SoapType(Namespace = DataStoreServer.NS)]
    public class UpdateMemberContactNotification : NetworkMemberNotification
    {
        [SoapElement(IsNullable = true)] public Contact contact;
    }

    /// <summary>
    /// member declined the invitation (to the owner).
    /// </summary>
    [SoapType(Namespace = DataStoreServer.NS)]
    public class DeclineNetworkInviteNotification : NetworkMemberNotification
    {
        [SoapElement(IsNullable = true)] public Contact contact;
    }

    /// <summary>
    /// member left the network (to the members left, and to member itself).
    /// </summary>
    [SoapType(Namespace = DataStoreServer.NS)]
    public class DeleteNetworkMemberNotification : NetworkMemberNotification { }

    /// <summary>
    /// One member of a stored network: a user (by id) or an address invited by e-mail.
    /// </summary>
    public class MemberRecord
    {
        public string Username;
        /// <summary>1 joined, 0 invited and not answered yet.</summary>
        public int Status;
        /// <summary>1 invited by e-mail (Username is the address), else 0.</summary>
        public int InviteStatus;
    }

    public class NetworkRecord
    {
        public long Id;
        public string Name, Owner;
        public List<MemberRecord> Members = new List<MemberRecord>();
    }

    /// <summary>
    /// A notification not yet fetched by the user it is for.
    /// </summary>
    public class Pending
    {
        public string To;
        public Notification Item;
    }

    /// <summary>
    /// What is kept beside the accounts.
    /// </summary>
    public class State
    {
        public long LastId;
        public List<NetworkRecord> Networks = new List<NetworkRecord>();
        public List<Pending> Pending = new List<Pending>();
    }

    /// <summary>
    /// One stored account.
    /// </summary>
    public class Account
    {
        public string Username, Password, FirstName, LastName, Email;

        public Contact ToContact()
        {
            return new Contact { username = Username, fname = FirstName, lname = LastName, email = Email, userStatus = 0 };
        }
    }

    /// <summary>
    /// The datastore's operations, named and typed as the client's proxy calls them.
    /// </summary>
    public class DataStore
    {
        readonly object sync = new object();
        readonly string file;
        readonly List<Account> accounts = new List<Account>();
        static readonly XmlSerializer store = new XmlSerializer(typeof(List<Account>));
        readonly string stateFile;
        readonly State state = new State();
        static readonly XmlSerializer stateStore = new XmlSerializer(typeof(State));
        /// <summary>
        /// The address each user reported at its last login.
        /// </summary>
        readonly Dictionary<string, string> addresses = new Dictionary<string, string>();

        public DataStore(string file)
        {
            this.file = file;
            if (file != null && File.Exists(file))
                using (FileStream f = File.OpenRead(file))
                    accounts = (List<Account>)store.Deserialize(f);
            if (file != null)
                stateFile = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(file)), "networks.xml");
            if (stateFile != null && File.Exists(stateFile))
                using (FileStream f = File.OpenRead(stateFile))
                    state = (State)stateStore.Deserialize(f);
        }

        void SaveState()
        {
            if (stateFile != null)
                using (FileStream f = File.Create(stateFile))
                    stateStore.Serialize(f, state);
        }

        Account Find(string username)
        {
            return accounts.Find(a => a.Username == username);
        }

        public bool signup(Contact contact, string password)
        {
            lock (sync)
            {
                if (string.IsNullOrEmpty(contact.username) || Find(contact.username) != null)
                    return false;
                accounts.Add(new Account { Username = contact.username, Password = password, FirstName = contact.fname, LastName = contact.lname, Email = contact.email });
                if (file != null)
                    using (FileStream f = File.Create(file))
                        store.Serialize(f, accounts);
                return true;
            }
        }

        /// <summary>
        /// ip: the address the client reports (its P2P address), kept while the server runs.
        /// </summary>
        public Contact login(string username, string password, string ip)
        {
            lock (sync)
            {
                Account account = Find(username);
                if (account == null || account.Password != password)
                    return null;
                addresses[username] = ip;
                return Describe(account.ToContact());
            }
        }

        Contact Describe(Contact contact)
        {
            string ip;
            addresses.TryGetValue(contact.username, out ip);
            contact.ip = ip;
            return contact;
        }

        public Contact[] lookupContacts(Contact contact)
        {
            lock (sync)
            {
                return accounts.FindAll(a =>
                        contact.username != null ? a.Username == contact.username
                        : contact.email != null ? string.Equals(a.Email, contact.email, StringComparison.OrdinalIgnoreCase)
                        : string.Equals(a.FirstName, contact.fname, StringComparison.OrdinalIgnoreCase)
                          && string.Equals(a.LastName, contact.lname, StringComparison.OrdinalIgnoreCase))
                    .ConvertAll(a => Describe(a.ToContact())).ToArray();
            }
        }

        #region Networks

        NetworkRecord Net(long network)
        {
            return state.Networks.Find(n => n.Id == network);
        }

        static MemberRecord Member(NetworkRecord net, string username)
        {
            return net.Members.Find(m => m.Username == username);
        }

        /// <summary>
        /// The member as a contact: the user's names and address, or (invited by e-mail) the
        /// address alone as id and e-mail; userStatus is the InviteStatus, networkStatus the Status.
        /// </summary>
        Contact ContactOf(MemberRecord member)
        {
            Account account = Find(member.Username);
            Contact contact = account != null ? Describe(account.ToContact())
                : new Contact { username = member.Username, fname = string.Empty, lname = string.Empty, email = member.Username };
            contact.userStatus = member.InviteStatus;
            contact.networkStatus = member.Status;
            return contact;
        }

        /// <summary>
        /// The joined members (who see the network).
        /// </summary>
        static List<MemberRecord> Joined(NetworkRecord net)
        {
            return net.Members.FindAll(m => m.Status == 1);
        }

        /// <summary>
        /// The user's invitation to the network, not fetched yet, is answered: it is dropped.
        /// </summary>
        void Answered(long network, string username)
        {
            state.Pending.RemoveAll(p => p.To == username && p.Item is InviteNetworkNotification && ((InviteNetworkNotification)p.Item).network == network);
        }

        void Notify(string to, Notification item)
        {
            item.id = ++state.LastId;
            state.Pending.Add(new Pending { To = to, Item = item });
        }

        AddNetworkMemberNotification Added(NetworkRecord net, MemberRecord member, string by)
        {
            return new AddNetworkMemberNotification { network = net.Id, username = by, member = member.Username, name = net.Name, owner = net.Owner, contact = ContactOf(member) };
        }

        /// <summary>
        /// The new network's id (0 when the user is unknown); the owner is its first member.
        /// </summary>
        public long createNetwork(string username, string name)
        {
            lock (sync)
            {
                if (Find(username) == null)
                    return 0;
                NetworkRecord net = new NetworkRecord { Id = ++state.LastId, Name = name, Owner = username };
                net.Members.Add(new MemberRecord { Username = username, Status = 1 });
                state.Networks.Add(net);
                Notify(username, Added(net, net.Members[0], username));
                SaveState();
                return net.Id;
            }
        }

        /// <summary>
        /// member (a user id) is invited: it gets the invitation, the owner the new member.
        /// </summary>
        public bool inviteMember(long network, string username, string member)
        {
            lock (sync)
            {
                NetworkRecord net = Net(network);
                if (net == null || Find(member) == null || Member(net, member) != null)
                    return false;
                MemberRecord invited = new MemberRecord { Username = member };
                net.Members.Add(invited);
                Notify(member, new InviteNetworkNotification { network = net.Id, username = username, name = net.Name, owner = net.Owner,
                    members = Joined(net).ConvertAll(ContactOf).ToArray() });
                Notify(net.Owner, Added(net, invited, username));
                SaveState();
                return true;
            }
        }

        /// <summary>
        /// An address with no account is invited: the owner gets the new member.
        /// </summary>
        public bool inviteMemberByEmail(long network, string username, string member)
        {
            lock (sync)
            {
                NetworkRecord net = Net(network);
                if (net == null || Member(net, member) != null)
                    return false;
                MemberRecord invited = new MemberRecord { Username = member, InviteStatus = 1 };
                net.Members.Add(invited);
                Notify(net.Owner, Added(net, invited, username));
                SaveState();
                return true;
            }
        }

        /// <summary>
        /// The invited user joins: the owner gets the status change, the other members the new
        /// member, and the new member every other joined member (its invitation listed only those
        /// joined when it was sent).
        /// </summary>
        public bool acceptNetwork(long network, string username)
        {
            lock (sync)
            {
                NetworkRecord net = Net(network);
                MemberRecord member = net == null ? null : Member(net, username);
                if (member == null || member.Status == 1)
                    return false;
                member.Status = 1;
                Answered(network, username);
                foreach (MemberRecord other in Joined(net))
                {
                    if (other.Username == username)
                        continue;
                    Notify(username, Added(net, other, username));
                    if (other.Username == net.Owner)
                        Notify(other.Username, new UpdateMemberContactNotification { network = net.Id, username = username, member = username, contact = ContactOf(member) });
                    else
                        Notify(other.Username, Added(net, member, username));
                }
                SaveState();
                return true;
            }
        }

        /// <summary>
        /// The invited user declines: it is no member any more, and the owner is told.
        /// </summary>
        public bool declineNetwork(long network, string username)
        {
            lock (sync)
            {
                NetworkRecord net = Net(network);
                MemberRecord member = net == null ? null : Member(net, username);
                if (member == null || member.Status == 1)
                    return false;
                net.Members.Remove(member);
                Answered(network, username);
                Notify(net.Owner, new DeclineNetworkInviteNotification { network = net.Id, username = username, member = username, contact = ContactOf(member) });
                SaveState();
                return true;
            }
        }

        /// <summary>
        /// The owner deletes the network: invitations not yet fetched are dropped, and every user
        /// in it is told.
        /// </summary>
        public bool deleteNetwork(long network, string username)
        {
            lock (sync)
            {
                NetworkRecord net = Net(network);
                if (net == null || net.Owner != username)
                    return false;
                state.Networks.Remove(net);
                state.Pending.RemoveAll(p => p.Item is InviteNetworkNotification && ((InviteNetworkNotification)p.Item).network == network);
                foreach (MemberRecord member in net.Members)
                    if (member.InviteStatus == 0)
                        Notify(member.Username, new DeleteNetworkNotification { network = net.Id, username = username });
                SaveState();
                return true;
            }
        }

        /// <summary>
        /// member (not the owner) leaves the network: it and the members left are told.
        /// </summary>
        public bool deleteMember(long network, string username, string member)
        {
            lock (sync)
            {
                NetworkRecord net = Net(network);
                MemberRecord leaving = net == null ? null : Member(net, member);
                if (leaving == null || member == net.Owner)
                    return false;
                net.Members.Remove(leaving);
                Notify(member, new DeleteNetworkMemberNotification { network = net.Id, username = username, member = member });
                foreach (MemberRecord other in Joined(net))
                    Notify(other.Username, new DeleteNetworkMemberNotification { network = net.Id, username = username, member = member });
                SaveState();
                return true;
            }
        }

        /// <summary>
        /// The networks the user has joined, with all their members.
        /// </summary>
        public Network[] getNetworks(string username)
        {
            lock (sync)
            {
                return state.Networks.FindAll(n => n.Members.Exists(m => m.Username == username && m.Status == 1))
                    .ConvertAll(n => new Network { id = n.Id, name = n.Name, owner = n.Owner, members = n.Members.ConvertAll(ContactOf).ToArray() })
                    .ToArray();
            }
        }

        /// <summary>
        /// The notifications for the user not fetched yet, oldest first; they are not given again.
        /// </summary>
        public Notification[] getNotifications(string username)
        {
            lock (sync)
            {
                List<Pending> mine = state.Pending.FindAll(p => p.To == username);
                if (mine.Count == 0)
                    return new Notification[0];
                state.Pending.RemoveAll(p => p.To == username);
                SaveState();
                return mine.ConvertAll(p => p.Item).ToArray();
            }
        }

        #endregion
    }

    public class DataStoreServer : IDisposable
    {
        public const string NS = "urn:com.calmetro.websvc.ds.v2.notification";
        const string SoapEnv = "http://schemas.xmlsoap.org/soap/envelope/";
        const string SoapEnc = "http://schemas.xmlsoap.org/soap/encoding/";

        readonly HttpListener listener = new HttpListener();
        readonly DataStore store;
        readonly string versionFile;
        static readonly Dictionary<string, XmlSerializer[]> serializers = new Dictionary<string, XmlSerializer[]>();

        public DataStoreServer(int port, string accountsFile, string versionFile)
        {
            store = new DataStore(accountsFile);
            this.versionFile = versionFile;
            listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", port));
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
            // The serializers are made ahead, while the client starts.
            new Thread(delegate ()
            {
                foreach (MethodInfo method in typeof(DataStore).GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                    Serializers(method);
            }) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            listener.Close();
        }

        void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (Exception) { return; } // closed
                ThreadPool.QueueUserWorkItem(delegate { Answer(context); });
            }
        }

        void Answer(HttpListenerContext context)
        {
            try
            {
                if (context.Request.HttpMethod == "POST")
                    Call(context);
                else if (versionFile != null && context.Request.Url.AbsolutePath == "/version2.xml")
                    Send(context, 200, "text/xml", File.ReadAllBytes(versionFile));
                else
                    Send(context, 200, "text/xml", Encoding.UTF8.GetBytes("<config/>"));
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex);
                try { Send(context, 500, "text/plain", Encoding.UTF8.GetBytes(ex.Message)); } catch { }
            }
        }

        static void Send(HttpListenerContext context, int status, string type, byte[] body)
        {
            context.Response.StatusCode = status;
            context.Response.ContentType = type;
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }

        /// <summary>
        /// The serializers of the operation's call and answer, made once in the process (making them
        /// takes long).
        /// </summary>
        static XmlSerializer[] Serializers(MethodInfo method)
        {
            lock (serializers)
            {
                XmlSerializer[] made;
                if (serializers.TryGetValue(method.Name, out made))
                    return made;
                ParameterInfo[] parameters = method.GetParameters();
                XmlReflectionMember[] inMembers = new XmlReflectionMember[parameters.Length];
                for (int i = 0; i < parameters.Length; i++)
                    inMembers[i] = new XmlReflectionMember { MemberName = parameters[i].Name, MemberType = parameters[i].ParameterType };
                XmlReflectionMember[] outMembers = { new XmlReflectionMember { MemberName = method.Name + "Result", MemberType = method.ReturnType } };
                SoapReflectionImporter importer = new SoapReflectionImporter(NS);
                made = XmlSerializer.FromMappings(new XmlMapping[] {
                    importer.ImportMembersMapping(method.Name, NS, inMembers, true, true, false),
                    importer.ImportMembersMapping(method.Name + "Response", NS, outMembers, true, true, false) });
                serializers[method.Name] = made;
                return made;
            }
        }

        /// <summary>
        /// Reads the call (the first element of the SOAP body names the operation, its children are
        /// the parameters), runs it and writes the result as <c>&lt;op&gt;Response/&lt;op&gt;Result</c>,
        /// both with the SOAP encoding of XmlSerializer, as the client's proxy does.
        /// </summary>
        void Call(HttpListenerContext context)
        {
            XmlTextReader reader = new XmlTextReader(context.Request.InputStream);
            reader.MoveToContent();
            reader.ReadStartElement("Envelope", SoapEnv);
            reader.MoveToContent();
            while (!(reader.LocalName == "Body" && reader.NamespaceURI == SoapEnv))
                reader.Skip();
            reader.ReadStartElement();
            reader.MoveToContent();

            MethodInfo method = typeof(DataStore).GetMethod(reader.LocalName);
            XmlSerializer[] serializers = Serializers(method);

            object result = method.Invoke(store, (object[])serializers[0].Deserialize(reader, SoapEnc));

            MemoryStream body = new MemoryStream();
            XmlTextWriter writer = new XmlTextWriter(body, new UTF8Encoding(false));
            writer.WriteStartDocument();
            writer.WriteStartElement("soap", "Envelope", SoapEnv);
            writer.WriteAttributeString("xmlns", "soapenc", null, SoapEnc);
            writer.WriteAttributeString("xmlns", "xsi", null, "http://www.w3.org/2001/XMLSchema-instance");
            writer.WriteAttributeString("xmlns", "xsd", null, "http://www.w3.org/2001/XMLSchema");
            writer.WriteStartElement("Body", SoapEnv);
            writer.WriteAttributeString("encodingStyle", SoapEnv, SoapEnc);
            serializers[1].Serialize(writer, new object[] { result }, null, SoapEnc);
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.Flush();
            Send(context, 200, "text/xml; charset=utf-8", body.ToArray());
        }

        static void Main(string[] args)
        {
            int port = 0;
            string accounts = null, version = null;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--port") port = int.Parse(args[i + 1]);
                else if (args[i] == "--accounts") accounts = args[i + 1];
                else if (args[i] == "--version-file") version = args[i + 1];
            }
            using (new DataStoreServer(port, accounts, version))
            {
                Console.WriteLine("Datastore stand-in listening on http://127.0.0.1:{0}/", port);
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
