/*
 * Stand-in for the servers the client reaches over HTTP, which can't be had here:
 *  - the CalmeTro datastore web service (SOAP 1.1, rpc/encoded, namespace
 *    urn:com.calmetro.websvc.ds.v2.notification) that 003 LeafClient.CalmeTroervice calls:
 *    signup, login, lookupContacts. It keeps the accounts it is given (in the --accounts file,
 *    else in memory) and refuses a wrong password;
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

        public DataStore(string file)
        {
            this.file = file;
            if (file != null && File.Exists(file))
                using (FileStream f = File.OpenRead(file))
                    accounts = (List<Account>)store.Deserialize(f);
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

        public Contact login(string username, string password)
        {
            lock (sync)
            {
                Account account = Find(username);
                return account != null && account.Password == password ? account.ToContact() : null;
            }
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
                    .ConvertAll(a => a.ToContact()).ToArray();
            }
        }
    }

    public class DataStoreServer : IDisposable
    {
        public const string NS = "urn:com.calmetro.websvc.ds.v2.notification";
        const string SoapEnv = "http://schemas.xmlsoap.org/soap/envelope/";
        const string SoapEnc = "http://schemas.xmlsoap.org/soap/encoding/";

        readonly HttpListener listener = new HttpListener();
        readonly DataStore store;
        readonly string versionFile;

        public DataStoreServer(int port, string accountsFile, string versionFile)
        {
            store = new DataStore(accountsFile);
            this.versionFile = versionFile;
            listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", port));
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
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
            ParameterInfo[] parameters = method.GetParameters();
            XmlReflectionMember[] inMembers = new XmlReflectionMember[parameters.Length];
            for (int i = 0; i < parameters.Length; i++)
                inMembers[i] = new XmlReflectionMember { MemberName = parameters[i].Name, MemberType = parameters[i].ParameterType };
            XmlReflectionMember[] outMembers = { new XmlReflectionMember { MemberName = method.Name + "Result", MemberType = method.ReturnType } };
            SoapReflectionImporter importer = new SoapReflectionImporter(NS);
            XmlSerializer[] serializers = XmlSerializer.FromMappings(new XmlMapping[] {
                importer.ImportMembersMapping(method.Name, NS, inMembers, true, true, false),
                importer.ImportMembersMapping(method.Name + "Response", NS, outMembers, true, true, false) });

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
