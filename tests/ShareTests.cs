using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using MivoRia.p2p.Share;
using RallaLix.Model;
using RallaLix.Model.Collection;
using RallaLix.Model.utils;
using Xunit;
using FileShare = MivoRia.p2p.Share.FileShare;

/// <summary>
/// The share store and the peer protocol on TCP 6887, through ShareManager as SCManager (015) drives it.
/// </summary>
public class ShareTests
{
    /// <summary>
    /// The program's Configuration with its application data in a temporary folder; the install
    /// folder is where the build puts the program (and the share type descriptors).
    /// </summary>
    class TempConfiguration : Configuration
    {
        readonly string dir;
        public TempConfiguration(string dir) { this.dir = dir; }
        public override string ApplicationData { get { return dir; } }
        public override string InstallDir { get { return Path.GetDirectoryName(typeof(ShareManager).Assembly.Location); } }
    }

    /// <summary>
    /// Makes the user's folders as the program does at login and returns the data SCManager.Initialize passes on.
    /// </summary>
    public static Hashtable UserEnvironment(string dir, string userId)
    {
        TestEnvironment.Configure();
        Configuration config = new TempConfiguration(dir);
        Assert.True(config.CreateUserEnvironment(userId));
        return new Hashtable { { "LocalSettings", config.GetUserDir(userId) }, { "ApplicationData", dir }, { "Username", userId } };
    }

    public static string NewTempDir()
    {
        string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    [Fact]
    public void ShareIsStoredListedAllowedAndRemoved()
    {
        string dir = NewTempDir();
        try
        {
            Hashtable data = UserEnvironment(dir, "alice");
            ShareManager manager = new ShareManager(data, null);
            Assert.NotNull(manager.HashShareTypes[TypeOfShare.File.ToString()]);

            // The same share name in two networks: two shares.
            FileShare docs1 = new FileShare("/srv/docs", false) { NetId = "net1", Alias = "docs" };
            FileShare docs2 = new FileShare("/srv/docs2", true) { NetId = "net2", Alias = "docs" };
            manager.AddShare(docs1);
            manager.AddShare(docs2);
            Assert.True(manager.AllowShare(docs1, "bob"));

            ShareManager loaded = new ShareManager(data, null);
            IShareBase listed = Assert.Single(loaded.GetShares("net1", TypeOfShare.File));
            Assert.Equal("/srv/docs", listed.Path);
            Assert.Equal(new[] { "bob" }, listed.Contacts.Cast<string>());
            Assert.Equal("net2", Assert.Single(loaded.GetShares("net2")).NetId);
            Assert.Empty(loaded.GetShares("net1", TypeOfShare.Game));
            Assert.Equal("net1", Assert.Single(loaded.GetSharesByUserName("bob")).NetId);

            manager.RemoveShare(docs2);
            Assert.Equal("net1", Assert.Single(manager.GetShares()).NetId);
            Assert.Equal("net1", Assert.Single(new ShareManager(data, null).GetShares()).NetId);
        }
        finally
        {
            Directory.Delete(dir, true);
        }
    }

    /// <summary>
    /// A network with one member, as the client registers it with AddOpeningConnToNetwork.
    /// </summary>
    class Network : INetworkBase
    {
        public bool IsRanAutoConn { get; set; }
        public string NetID { get; set; }
        public string NetworkName { get; set; }
        public string FullNetworkName { get; set; }
        public string NetworkOwner { get; set; }
        public bool P2PConnected { get; set; }
        public ContactCollection Contacts { get; } = new ContactCollection();
        public List<RallaLix.Model.ShareType> ShareTypes { get; } = new List<RallaLix.Model.ShareType>();
        public bool AutoConnect { get; set; }
        public void ChangeStatus(string userId, int status, ICollection<IBaseNode> nodes) { }
        public void ChangeConnectionStatus(string userId, P2PCONN_STATUS connStatus, string ip) { }
        public string ToXml() { return null; }
        public void FromXml(string xmlText) { }
    }

    class Member : IContactBase
    {
        public string UserID { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string FullName { get; set; }
        public string Email { get; set; }
        public int Status { get; set; }
        public int InviteStatus { get; set; }
        public string IP { get; set; }
        public bool IsConnected { get; set; }
        public IVirtualP2PConn VirtualConn { get; set; }
    }

    /// <summary>
    /// One user's ShareManager. Its connections and their manager are static in 016, so each peer
    /// lives in an AppDomain of its own, as in a program of its own.
    /// </summary>
    public class Peer : MarshalByRefObject
    {
        ShareManager manager;
        readonly List<Hashtable> events = new List<Hashtable>();

        public override object InitializeLifetimeService() { return null; }

        public static Peer Create(string name, out AppDomain domain)
        {
            string assembly = typeof(Peer).Assembly.Location;
            domain = AppDomain.CreateDomain(name, null, new AppDomainSetup { ApplicationBase = Path.GetDirectoryName(assembly), ConfigurationFile = assembly + ".config" });
            return (Peer)domain.CreateInstanceAndUnwrap(typeof(Peer).Assembly.FullName, typeof(Peer).FullName);
        }

        public void Start(string dir, string userId)
        {
            manager = new ShareManager(UserEnvironment(dir, userId), new Action<Hashtable>(Record));
        }

        void Record(Hashtable data)
        {
            lock (events)
            {
                events.Add(data);
                Monitor.PulseAll(events);
            }
        }

        /// <summary>
        /// The first callback of the type not yet taken, waiting up to 10 s.
        /// </summary>
        public Hashtable WaitFor(string typeCallback)
        {
            DateTime end = DateTime.Now.AddSeconds(10);
            lock (events)
            {
                while (true)
                {
                    Hashtable found = events.FirstOrDefault(e => (string)e["typeCallback"] == typeCallback);
                    if (found != null)
                    {
                        events.Remove(found);
                        return found;
                    }
                    TimeSpan left = end - DateTime.Now;
                    if (left <= TimeSpan.Zero || !Monitor.Wait(events, left))
                        throw new TimeoutException("No " + typeCallback + " callback in 10 s");
                }
            }
        }

        public void AddShare(string netId, string name, string allowedUser, bool game = false)
        {
            Share share = game ? (Share)new XboxShare("/srv/" + name, false) { NetId = netId, Alias = name }
                : new FileShare("/srv/" + name, false) { NetId = netId, Alias = name };
            manager.AddShare(share);
            if (allowedUser != null)
                manager.AllowShare(share, allowedUser);
        }

        public void AddNetwork(string netId, string memberId)
        {
            Network network = new Network { NetID = netId };
            network.Contacts.Add(new Member { UserID = memberId, Status = 1 });
            manager.AddNetwork(network);
        }

        /// <summary>
        /// The server's status: 1 started, -1 failed (the message then tells why).
        /// </summary>
        public int StartServer()
        {
            manager.StartServer(new Action<int, string>((status, message) => Record(new Hashtable { { "typeCallback", "Server" }, { "status", status } })));
            return (int)WaitFor("Server")["status"];
        }

        /// <summary>
        /// Closes the connections; a listening peer returns its server's status (0 stopped).
        /// </summary>
        public object StopServer(bool listening)
        {
            manager.StopServer();
            return listening ? WaitFor("Server")["status"] : null;
        }

        public void Connect(string host) { manager.InitilizeConnection(host); }
        public void Get(string host, string netId) { manager.BeginInitilizeData(host, netId); }
        public void ConnectToNetwork(string host, string netId) { manager.ConnectToNetwork(host, netId); }
        public void SendMessage(string host, string netId, string text) { manager.SendMessageToChat(host, netId, text); }

        public string[] RemoteShares(string userId, string netId)
        {
            return manager.GetRemoteShares(userId, netId).Select(s => s.Alias).ToArray();
        }
    }

    /// <summary>
    /// alice serves on 6887 (one share of net1 allowed for bob, one not; net1 registered with bob as
    /// member); bob is connected to her on 127.0.0.1.
    /// </summary>
    public class Peers : IDisposable
    {
        readonly string dir = NewTempDir();
        readonly AppDomain aliceDomain, bobDomain;
        public readonly Peer Alice, Bob;

        public Peers()
        {
            Alice = Peer.Create("alice", out aliceDomain);
            Bob = Peer.Create("bob", out bobDomain);
            Alice.Start(Path.Combine(dir, "a"), "alice");
            Alice.AddShare("net1", "docs", "bob");
            Alice.AddShare("net1", "private", null);
            Alice.AddNetwork("net1", "bob");
            Assert.Equal(1, Alice.StartServer());
            Bob.Start(Path.Combine(dir, "b"), "bob");
            Bob.Connect("127.0.0.1");
        }

        public void Dispose()
        {
            Bob.StopServer(false);
            object stopped = Alice.StopServer(true);
            AppDomain.Unload(bobDomain);
            AppDomain.Unload(aliceDomain);
            Directory.Delete(dir, true);
            Assert.Equal(0, stopped);
        }
    }

    public class OverTcp : IClassFixture<Peers>
    {
        readonly Peers peers;

        public OverTcp(Peers peers) { this.peers = peers; }

        [Fact]
        public void GetIsAnsweredWithTheSharesAllowedForTheAsker()
        {
            peers.Bob.Get("127.0.0.1", "net1");
            Assert.Equal("net1", peers.Bob.WaitFor("ChangeOfShares")["netId"]);
            Assert.Equal(new[] { "docs" }, peers.Bob.RemoteShares("alice", "net1"));

            // Nothing for bob in net2: his list of alice's net1 shares stays.
            peers.Bob.Get("127.0.0.1", "net2");
            Assert.Equal("net2", peers.Bob.WaitFor("ChangeOfShares")["netId"]);
            Assert.Empty(peers.Bob.RemoteShares("alice", "net2"));
            Assert.Equal(new[] { "docs" }, peers.Bob.RemoteShares("alice", "net1"));
        }

        [Fact]
        public void ConnectIsAnsweredConnectedOnlyForARegisteredNetwork()
        {
            peers.Bob.ConnectToNetwork("127.0.0.1", "net1");
            Hashtable answer = peers.Bob.WaitFor("ConnectDisconnect");
            Assert.Equal(new object[] { "alice", "net1", true, false }, new[] { answer["userId"], answer["netId"], answer["IsOpen"], answer["IsIncomConn"] });
            Hashtable incoming = peers.Alice.WaitFor("ConnectDisconnect");
            Assert.Equal(new object[] { "bob", "net1", true, true }, new[] { incoming["userId"], incoming["netId"], incoming["IsOpen"], incoming["IsIncomConn"] });

            peers.Bob.ConnectToNetwork("127.0.0.1", "net2");
            Assert.Equal(false, peers.Bob.WaitFor("ConnectDisconnect")["IsOpen"]);
        }

        [Fact]
        public void MessageIsDeliveredThroughTheCallback()
        {
            peers.Bob.SendMessage("127.0.0.1", "net1", "Grüße, alice");
            Hashtable message = peers.Alice.WaitFor("ChatMessage");
            Assert.Equal("bob", message["userId"]);
            Assert.Equal("Grüße, alice", message["message"]);
        }

        /// <summary>
        /// A peer on 127.0.0.2 whose message comes in two pieces, split inside a character; the
        /// second time alice's reader is surely waiting when the first piece comes.
        /// </summary>
        [Fact]
        public void AMessageInPiecesIsReadWhole()
        {
            using (var raw = new TcpClient(new IPEndPoint(IPAddress.Parse("127.0.0.2"), 0)))
            {
                raw.Connect("127.0.0.1", UserConnection.PORT_NUMBER);
                byte[] bytes = Encoding.UTF8.GetBytes("MESSAGE|network=net1|userId=carol|BODY$Grüße\r\n");
                int half = Array.IndexOf(bytes, (byte)0xC3) + 1;
                foreach (int pause in new[] { 0, 300 })
                {
                    raw.GetStream().Write(bytes, 0, half);
                    Thread.Sleep(pause);
                    raw.GetStream().Write(bytes, half, bytes.Length - half);
                    Hashtable message = peers.Alice.WaitFor("ChatMessage");
                    Assert.Equal("carol", message["userId"]);
                    Assert.Equal("Grüße", message["message"]);
                }
            }
        }
    }
}
