using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using LeafClient;
using LeafClient.CalmeTrovc;
using LeafClient.Services.LeafService;
using LeafClient.ui;
using LeafClient.ui.controls;
using LeafModel.p2p;
using LeafShareContainer;
using LeafShareContainer.ui;
using p2pclient;
using RallaLix.Model;
using RallaLix.Model.utils;
using Xunit;
using static ClientTests;

/// <summary>
/// Peer jobs of a signed-in client (003 with 015/016 and the engine stand-in): its connection to a
/// network member, the member's share list, and the share panel's permissions. The member is a
/// share manager serving on 127.0.0.1:6887 in an AppDomain of its own (ShareTests.Peer).
/// </summary>
public class PeerTests
{
    /// <summary>
    /// The client (ClientTests.Client) signed in as a new user in its main window (silent mode: no
    /// login window), its network net1 holding bob.
    /// </summary>
    sealed class SignedIn : IDisposable
    {
        readonly ClientTests.Client client = new ClientTests.Client();
        public readonly MainForm Form;
        public readonly string UserId;

        public SignedIn(string userId, string networkOwner = null)
        {
            UserId = userId;
            Assert.True(new CalmeTroervice().signup(new Contact { username = userId, fname = "Al", lname = "Ice", email = "al@example.org" }, "secret1"));
            LeafClientApp.StartAppType = StartAppType.SilentMode;
            Form = new MainForm();
            // The program's own splash manager, through which LeafClientApp.MainWindow is read.
            Assert.True(Form.IsInitialized((SplashManager)typeof(LeafClientApp).GetField("splashmgr", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)));
            Assert.NotEqual(IntPtr.Zero, Form.Handle);
            SignIn(Form, userId);

            AddNetwork(Form, networkOwner ?? userId, "bob");
        }

        public MainPanel Panel
        {
            get { return (MainPanel)Form.Data; }
        }

        public INetwork Network
        {
            get { return (INetwork)Panel.Networks.GetObjectById("net1"); }
        }

        public MemberNode Bob
        {
            get { return (MemberNode)Network.Contacts.GetObjectById("bob"); }
        }

        public void Dispose()
        {
            Form.Update(new UIEventArgs(EventType.TriggerLogOut));
            LeafClientApp.StartAppType = StartAppType.Normal;
            Form.Dispose();
            client.Dispose();
        }
    }

    /// <summary>
    /// bob, a share manager serving on 127.0.0.1:6887 in an AppDomain of its own, with his shares
    /// (given the new user's id) and net1 holding that user; then the test, with the user's id.
    /// </summary>
    static void WithBob(Action<ShareTests.Peer, string> shares, Action<ShareTests.Peer, string> test)
    {
        string dir = ShareTests.NewTempDir();
        AppDomain bobDomain;
        ShareTests.Peer bob = ShareTests.Peer.Create("bob", out bobDomain);
        try
        {
            // bob serves on 6887 (alice's own server then finds the port taken).
            string aliceId = NewUserId();
            bob.Start(Path.Combine(dir, "b"), "bob");
            shares(bob, aliceId);
            bob.AddNetwork("net1", aliceId);
            Assert.Equal(1, bob.StartServer());
            // The engine reaches bob at 127.0.0.1, which is not the client's own address.
            P2PClientManager.SetParam("peer_ip_bob", "127.0.0.1");
            P2PClientManager.SetParam(P2PClientManager.PARAM_PEER_HOST, "127.0.0.2");
            test(bob, aliceId);
        }
        finally
        {
            P2PClientManager.SetParam("peer_ip_bob", null);
            P2PClientManager.SetParam(P2PClientManager.PARAM_PEER_HOST, null);
            bob.StopServer(false);
            AppDomain.Unload(bobDomain);
            Directory.Delete(dir, true);
        }
    }

    [Fact]
    public void ConnectShowsTheMemberConnectedWithItsSharesAndDisconnectTellsIt()
    {
        WithBob((bob, aliceId) =>
        {
            bob.AddShare("net1", "docs", aliceId);
            bob.AddShare("net1", "private", null);
        }, (bob, aliceId) =>
        {
            using (SignedIn alice = new SignedIn(aliceId))
            {
                // The network's Connect: the engine's connection to bob, then the share
                // protocol's CONNECT, which bob answers.
                alice.Panel.p2pConnect(alice.Network, true, false);
                Pump(() => alice.Bob.IsConnected && alice.Bob.FileShareNode.EnabledNode);
                Assert.True(alice.Bob.IsConnected);
                Assert.Equal("127.0.0.1", alice.Bob.IP);
                Hashtable incoming = bob.WaitFor("ConnectDisconnect");
                Assert.Equal(new object[] { aliceId, "net1", true, true }, new[] { incoming["userId"], incoming["netId"], incoming["IsOpen"], incoming["IsIncomConn"] });
                // bob's share list as alice sees it: what bob allows her.
                Assert.True(alice.Bob.FileShareNode.EnabledNode);
                Assert.Equal(new[] { "docs" }, SCManager.GetRemoteShares("bob", "net1").Cast<IShareBase>().Select(s => s.Alias));

                // GetPeers (asked from outside the window's thread, as the service is) lists him.
                Task<string> peers = Task.Run(() => new LeafService().GetPeers());
                Pump(() => peers.IsCompleted, 10);
                Assert.True(peers.IsCompleted);
                Assert.Equal("bob&127.0.0.1", peers.Result);

                // Disconnect: bob is told, and the engine's connection goes with the last network.
                alice.Panel.p2pConnect(alice.Network, false, false);
                Assert.Equal(false, bob.WaitFor("ConnectDisconnect")["IsOpen"]);
                Pump(() => !ReallyP2PConnMap.GetConn("bob").IsReallyP2PConn && alice.Bob.VirtualConn.ConnTask == P2PCONN_TASK.NONE);
                Assert.False(alice.Bob.IsConnected);
                Assert.False(ReallyP2PConnMap.GetConn("bob").IsReallyP2PConn);
            }
        });
    }

    /// <summary>
    /// bob's game server (his network's Xbox share, allowed for alice): its node under bob is
    /// enabled once his shares arrive; choosing it joins the server (the rules for bob, bob told,
    /// the caption turned by his answer), and choosing it again leaves it.
    /// </summary>
    [Fact]
    public void GameServerNodeJoinsAndLeavesTheMembersGameServer()
    {
        WithBob((bob, aliceId) => bob.AddShare("net1", "game", aliceId, true), (bob, aliceId) =>
        {
            using (SignedIn alice = new SignedIn(aliceId, "bob"))
            {
                alice.Panel.p2pConnect(alice.Network, true, false);
                Pump(() => alice.Bob.XBoxNode.EnabledNode);
                Assert.True(alice.Bob.XBoxNode.EnabledNode);
                Assert.False(alice.Bob.FileShareNode.EnabledNode);

                MethodInfo doubleClick = typeof(TreeView).GetMethod("OnNodeMouseDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance);
                Action choose = () => doubleClick.Invoke(alice.Network, new object[] { new TreeNodeMouseClickEventArgs(alice.Bob.XBoxNode, MouseButtons.Left, 2, 0, 0) });
                choose();
                Assert.Equal(aliceId, bob.WaitFor("ConnectedXboxClient")["userId"]);
                Pump(() => alice.Bob.IsCheckedXBOXNode());
                Assert.Equal(GAMETEXTSTATE.X_off, alice.Bob.XBoxNode.Text);
                Assert.Equal(new[] { "bob" }, SCManager.GetUserList("net1").Cast<string>());

                choose();
                Assert.Equal(aliceId, bob.WaitFor("DisconnectedXboxClient")["userId"]);
                Assert.Equal(GAMETEXTSTATE.X_on, alice.Bob.XBoxNode.Text);
                Assert.Empty(SCManager.GetUserList("net1"));
            }
        });
    }

    [Fact]
    public void FolderSharedWithAMemberInTheEditorTicksTheFilesBoxAndIsKept()
    {
        string dir = ShareTests.NewTempDir();
        try
        {
            using (SignedIn alice = new SignedIn(NewUserId()))
            {
                // Shown (the first showing hides it again in silent mode), on the Share tab.
                alice.Form.Show();
                Pump(() => alice.Form.IsLoaded);
                alice.Form.Show();
                TabControl tabs = (TabControl)alice.Form.Controls.Find("tabCtrl", true)[0];
                tabs.SelectedTab = tabs.TabPages["tpShare"];
                Control panel = alice.Form.Controls.Find("pnlShare", true)[0];

                // Files' Permissions, Add: the folder, shared with bob.
                using (Drive(
                    On<FShareList>(f => ((Button)Find(f, "btnAdd")).PerformClick()),
                    On<FShareEditor>(f =>
                    {
                        Find(f, "tbShared").Text = dir;
                        ((ListView)Find(f, "chlbHost")).Items.Cast<ListViewItem>().Single(i => i.SubItems[2].Text == "bob").Checked = true;
                        ((Button)Find(f, "btnDone")).PerformClick();
                    }),
                    On<FShareList>(f => f.Close())))
                    ((Button)Find(alice.Form, "btnFiles")).PerformClick();
                IShareBase share = Assert.Single(SCManager.GetLocalShare("net1", TypeOfShare.File).Cast<IShareBase>());
                Assert.Equal(dir, share.Path);
                Assert.Equal(new[] { "bob" }, share.Contacts.Cast<string>());

                // The Share tab shown again: the Files box is ticked (the boxes are kept out of
                // the panel's controls), the Game server's not.
                tabs.SelectedTab = tabs.TabPages["tpNetworks"];
                tabs.SelectedTab = tabs.TabPages["tpShare"];
                Func<string, bool> ticked = name => ((CheckBox)panel.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(panel)).Checked;
                Pump(() => ticked("chbFiles"), 5);
                Assert.True(ticked("chbFiles"));
                Assert.False(ticked("chGame"));

                // Named after the folder's last part, the share is read back as at the next sign-in.
                Assert.Equal(Path.GetFileName(dir), share.Alias);
                Hashtable data = new Hashtable { { "LocalSettings", Utils.Utils.LeafConfiguration.Instance.GetUserDir(alice.UserId) },
                    { "ApplicationData", Utils.Utils.LeafConfiguration.Instance.ApplicationData }, { "Username", alice.UserId } };
                Assert.Equal(dir, Assert.Single(new MivoRia.p2p.Share.ShareManager(data, null).GetShares("net1", TypeOfShare.File).Cast<IShareBase>()).Path);
            }
        }
        finally
        {
            Directory.Delete(dir, true);
        }
    }
}
