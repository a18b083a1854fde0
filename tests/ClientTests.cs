using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using BrinoTro.ui;
using Leaf.Controls;
using LeafClient;
using LeafClient.CalmeTrovc;
using LeafClient.ui;
using LeafClient.ui.controls;
using LeafClient.ui.helpers;
using LeafModel.p2p;
using LeafModelBase.utils.UI;
using LeafShareContainer;
using ObdaRa.Utils;
using RallaLix.Model;
using RallaLix.Model.plugin.IM;
using RallaLix.Model.utils;
using RallaLix.Model.utils.UI;
using Utils.Utils;
using Xunit;
using Settings = NorvaLor.Properties.Settings;
using Timer = System.Windows.Forms.Timer;

/// <summary>
/// The client program (003): its start flags, signing up and in against the datastore stand-in,
/// signing out, the options dialog, and chat messages over the share protocol.
/// </summary>
public class ClientTests
{
    /// <summary>
    /// The client as Main sets it up before its main window (the lockers, the P2P layer on the
    /// engine stand-in, the options), with the datastore stand-in on a free port of 127.0.0.1 as
    /// its config service and datastore.
    /// </summary>
    internal class Client : IDisposable
    {
        readonly LeafDataStore.DataStoreServer server;

        public Client()
        {
            TestEnvironment.Configure();
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            server = new LeafDataStore.DataStoreServer(port, null, null);
            Settings.Default["CONFIG_SERVER"] = string.Format("http://127.0.0.1:{0}/peernetwork/services/ConfigWebService", port);
            if (LeafClientApp.Locker == null)
            {
                P2PManager p2p = new P2PManager();
                Assert.True(p2p.Initialize(null));
                SetStatic("locker", new LockManager());
                SetStatic("p2pmanager", p2p);
                SetStatic("options", new OptionsHelper(p2p.P2PClient));
            }
        }

        static void SetStatic(string field, object value)
        {
            typeof(LeafClientApp).GetField(field, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, value);
        }

        public void Dispose()
        {
            server.Dispose();
        }
    }

    /// <summary>
    /// The datastore's events, handed to the window as the program does: the owner's network net1
    /// "Home" (not connecting by itself), then each member added to it.
    /// </summary>
    internal static void AddNetwork(MainForm form, string owner, params string[] members)
    {
        NetworkEventArgs network = new NetworkEventArgs((int)LocalP2PMessages.AddNetOrMember);
        network.hash["NetID"] = "net1";
        network.hash["NetName"] = "Home";
        network.hash["NetOwner"] = owner;
        network.hash["AutoConnect"] = false;
        form.Update(network);
        foreach (string member in members)
        {
            ContactEventArgs added = new ContactEventArgs((int)LocalP2PMessages.AddNetOrMember);
            added.hash["User"] = new MemberNode(member, member, member, member + "@example.org", 1, 0);
            added.hash["NetID"] = "net1";
            added.hash["MESSAGE_TYPE"] = P2P_4A_MESSAGE.SESSION_ADD_MEMBER;
            form.Update(added);
        }
    }

    internal static string NewUserId()
    {
        return "u" + Guid.NewGuid().ToString("N").Substring(0, 10);
    }

    /// <summary>
    /// Signs the user (password secret1) in as the service does, and waits for the sign-in.
    /// </summary>
    internal static void SignIn(MainForm form, string user)
    {
        UIEventArgs logIn = new UIEventArgs(EventType.NonInteractiveLogin);
        logIn.hash["userid"] = user;
        logIn.hash["password"] = "secret1";
        form.Update(logIn);
        Pump(() => !LeafClientApp.Locker.LoginLocker.IsLocked);
        Assert.Equal(DISPLAY_MODE.Application, form.DISPLAY_MODE);
    }

    /// <summary>
    /// Acts on the windows the test opens: each step waits for a visible window of its type, then
    /// acts on it, in order, on the test thread's message loop (a modal window runs it). Each step
    /// has its own timer, started before the previous step acts (Mono does not run a timer's Tick
    /// again while it runs). Dispose stops them.
    /// </summary>
    internal sealed class Steps : IDisposable
    {
        readonly List<Timer> timers = new List<Timer>();

        public Steps(KeyValuePair<Type, Action<Form>>[] steps)
        {
            for (int i = 0; i < steps.Length; i++)
                timers.Add(new Timer { Interval = 100 });
            for (int i = 0; i < steps.Length; i++)
            {
                int step = i;
                timers[step].Tick += delegate
                {
                    Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && steps[step].Key.IsInstanceOfType(f));
                    if (form == null)
                        return;
                    timers[step].Stop();
                    if (step + 1 < timers.Count)
                        timers[step + 1].Start();
                    steps[step].Value(form);
                };
            }
            timers[0].Start();
        }

        public void Dispose()
        {
            timers.ForEach(t => t.Dispose());
        }
    }

    internal static Steps Drive(params KeyValuePair<Type, Action<Form>>[] steps)
    {
        return new Steps(steps);
    }

    internal static KeyValuePair<Type, Action<Form>> On<T>(Action<T> act) where T : Form
    {
        return new KeyValuePair<Type, Action<Form>>(typeof(T), f => act((T)f));
    }

    internal static Control Find(Form form, string name)
    {
        return form.Controls.Find(name, true).Single();
    }

    internal static void Pump(Func<bool> done, int seconds = 20)
    {
        DateTime end = DateTime.Now.AddSeconds(seconds);
        while (!done() && DateTime.Now < end)
        {
            Application.DoEvents();
            Thread.Sleep(20);
        }
    }

    [Fact]
    public void WithSilentModeTheWindowWaitsForTheServiceElseTheLoginWindowShows()
    {
        using (new Client())
        {
            bool loginShown = false;
            LeafClientApp.StartAppType = StartAppType.SilentMode | StartAppType.NoAutomaticLogin;
            MainForm silent = new MainForm();
            Assert.True(silent.IsInitialized(new SplashManager()));
            using (Drive(On<LoginForm>(f => loginShown = true)))
            {
                silent.Show();
                Pump(() => silent.IsLoaded && !silent.Visible);
                // Time for a login window to come, if one would.
                Pump(() => loginShown, 2);
            }
            Assert.False(silent.Visible);
            Assert.False(loginShown);
            silent.Dispose();

            // Started normally (nobody saved for automatic login here): the login window; giving
            // it up ends the program (the window closes).
            LeafClientApp.StartAppType = StartAppType.Normal;
            MainForm normal = new MainForm();
            Assert.True(normal.IsInitialized(new SplashManager()));
            bool closed = false;
            normal.Closed += delegate { closed = true; };
            using (Drive(On<LoginForm>(f => { loginShown = true; f.Close(); })))
            {
                normal.Show();
                Pump(() => closed);
            }
            Assert.True(loginShown);
            Assert.Equal(DISPLAY_MODE.LOGON_WINDOW, normal.DISPLAY_MODE);
            normal.Dispose();
        }
    }

    [Fact]
    public void SignUpThenSignInThroughTheLoginManager()
    {
        using (new Client())
        using (LoginManager login = new LoginManager(LeafClientApp.Options))
        {
            string user = NewUserId();
            // "Get a new account", opened for the id and names given, completed and registered.
            using (Drive(On<RegistrationFormExt>(f =>
            {
                Find(f, "tbPassword").Text = Find(f, "tbRePassword").Text = "secret1";
                Find(f, "tbEmail").Text = "ann@example.org";
                ((Button)Find(f, "btnRegister")).PerformClick();
            })))
                Assert.True(login.Register(user, "Ann", "Lee"));

            // The login window offers the new user with the password: Get Connected.
            using (Drive(On<LoginForm>(f => ((IButtonControl)f.AcceptButton).PerformClick())))
                Assert.Equal(DialogResult.OK, login.ShowLogIn(null));
            Assert.Equal(user, login.UserId);

            MainThreadManager manager = new MainForm().MainThreadManager;
            Assert.False(manager.LogIn(login.UserId, "wrong1"));
            Assert.Equal(StmError.LoginToDatastore, manager.Error);
            Assert.Equal(P2PState.None, LeafClientApp.P2PManager.P2PState);
            Assert.True(manager.LogIn(login.UserId, login.Password));
            Assert.Equal(P2PState.Started, LeafClientApp.P2PManager.P2PState);
            Assert.Equal(user, LeafConfiguration.Instance.UserSettings.Name);
            Assert.Equal("Lee", LeafConfiguration.Instance.UserSettings.LastName);
            Assert.NotNull(LeafClientApp.CalmeTroervice);
            manager.LogOut();

            // An empty user id: the login window's own check tells so, and the window stays.
            string message = null;
            using (Drive(
                On<LoginForm>(f => { Find(f, "cbUserName").Text = string.Empty; ((IButtonControl)f.AcceptButton).PerformClick(); }),
                On<MessageForm>(f => { message = Find(f, "lblMessage").Text; ((IButtonControl)f.AcceptButton).PerformClick(); }),
                On<LoginForm>(f => f.Close())))
                Assert.Equal(DialogResult.Cancel, login.ShowLogIn(null));
            Assert.Equal(Settings.Default.ERR_TB_ID_OR_PASSWORD, message);
        }
    }

    /// <summary>
    /// A sign-in through the remote-control object (LeafService, as 006 and lnscrunner call it)
    /// while the login window is open: a refused one leaves the login window as it was; one that
    /// succeeds closes it and shows the main window, signed in.
    /// </summary>
    [Fact]
    public void RemoteSignInAtTheLoginWindow()
    {
        using (new Client())
        {
            string user = NewUserId();
            Assert.True(new CalmeTroervice().signup(new Contact { username = user, fname = "Cy", lname = "Ng", email = "cy@example.org" }, "secret1"));
            LeafClientApp.StartAppType = StartAppType.NoAutomaticLogin;
            MainForm form = new MainForm();
            bool closed = false;
            form.Closed += delegate { closed = true; };
            System.Threading.Tasks.Task<bool> wrong = null, right = null;
            try
            {
                Assert.True(form.IsInitialized((SplashManager)typeof(LeafClientApp).GetField("splashmgr", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)));
                using (Drive(
                    On<LoginForm>(f => wrong = System.Threading.Tasks.Task.Run(() => new LeafClient.Services.LeafService.LeafService().LogIn(user, "wrong1"))),
                    On<MessageForm>(f => ((IButtonControl)f.AcceptButton).PerformClick()),
                    On<LoginForm>(f => right = System.Threading.Tasks.Task.Run(() => new LeafClient.Services.LeafService.LeafService().LogIn(user, "secret1")))))
                {
                    form.Show();
                    Pump(() => right != null && right.IsCompleted && form.Visible);
                }
                Assert.False(wrong.Result);
                Assert.True(right.Result);
                Assert.False(closed);
                Assert.Equal(DISPLAY_MODE.Application, form.DISPLAY_MODE);
                Assert.True(form.Visible);
                Assert.DoesNotContain(Application.OpenForms.OfType<LoginForm>(), f => f.Visible);
            }
            finally
            {
                LeafClientApp.StartAppType = StartAppType.SilentMode;
                form.Update(new UIEventArgs(EventType.TriggerLogOut));
                LeafClientApp.StartAppType = StartAppType.Normal;
                form.Dispose();
            }
        }
    }

    /// <summary>
    /// Signed in through the service: members added one after another give a tray notification
    /// each; the log-out returns to the logon with the notification list empty.
    /// </summary>
    [Fact]
    public void LogOutReturnsToTheLogon()
    {
        using (new Client())
        {
            string user = NewUserId();
            Assert.True(new CalmeTroervice().signup(new Contact { username = user, fname = "Bo", lname = "Ek", email = "bo@example.org" }, "secret1"));
            // As started by the service: no login window comes back after the log-out.
            LeafClientApp.StartAppType = StartAppType.SilentMode;
            MainForm form = new MainForm();
            try
            {
                Assert.True(form.IsInitialized(new SplashManager()));
                Assert.NotEqual(IntPtr.Zero, form.Handle);
                SignIn(form, user);

                AddNetwork(form, user, "bob", "cat");
                Leaf.Controls.NotifyFrame.NotifyFrameControl notifications = Application.OpenForms.OfType<ToastForm>().Single().Controls.OfType<Leaf.Controls.NotifyFrame.NotifyFrameControl>().Single();
                Assert.Equal(2, notifications.ItemsCount);

                form.Update(new UIEventArgs(EventType.TriggerLogOut));
                Assert.Equal(0, notifications.ItemsCount);
                Assert.Equal(DISPLAY_MODE.LOGON_WINDOW, form.DISPLAY_MODE);
                Assert.Equal(P2PState.None, LeafClientApp.P2PManager.P2PState);
                Assert.Null(LeafClientApp.CalmeTroervice);
                Assert.Equal(string.Empty, LeafConfiguration.Instance.UserSettings.Name);
            }
            finally
            {
                LeafClientApp.StartAppType = StartAppType.Normal;
                form.Dispose();
            }
        }
    }

    [Fact]
    public void OptionsSavedFromTheDialogAreReadBack()
    {
        using (new Client())
        using (LoginManager login = new LoginManager(LeafClientApp.Options))
        {
            bool rescan = LeafClientApp.Options.EnableRescanDevLst;
            using (Drive(On<OptionsForm>(f =>
            {
                ((CheckBox)Find(f, "chbRescanDevLst")).Checked = !rescan;
                ((Button)Find(f, "btnNext")).PerformClick();
            })))
                Assert.Equal(DialogResult.OK, login.ShowOptions(null, TabFocus.AppSett));

            // Read back from the options file.
            Options.Initialize().Dispose();
            Assert.Equal(!rescan, Options.Initialize().EnableRescanDevLst);
        }
    }

    /// <summary>
    /// One user's client side of the chat, in an AppDomain of its own (the share protocol's
    /// connections are static, as in a program of its own).
    /// </summary>
    public class ChatPeer : MarshalByRefObject
    {
        /// <summary>
        /// The main window as far as the receiving side posts to it.
        /// </summary>
        class RecordingForm : MainForm
        {
            public readonly List<UIEventArgs> Events = new List<UIEventArgs>();

            public override void Update(UIEventArgs args)
            {
                lock (Events)
                {
                    Events.Add(args);
                    Monitor.PulseAll(Events);
                }
            }
        }

        RecordingForm form;

        public override object InitializeLifetimeService() { return null; }

        public static ChatPeer Create(string name, out AppDomain domain)
        {
            string assembly = typeof(ChatPeer).Assembly.Location;
            domain = AppDomain.CreateDomain(name, null, new AppDomainSetup { ApplicationBase = Path.GetDirectoryName(assembly), ConfigurationFile = assembly + ".config" });
            return (ChatPeer)domain.CreateInstanceAndUnwrap(typeof(ChatPeer).Assembly.FullName, typeof(ChatPeer).FullName);
        }

        /// <summary>
        /// The user's share manager with the client's receiving side as its callback, serving on
        /// 6887; the server's status (1 started).
        /// </summary>
        public int Listen(string dir, string userId)
        {
            form = new RecordingForm();
            SCManager.Initialize(ShareTests.UserEnvironment(dir, userId), new Action<Hashtable>(form.MainThreadManager.ShareManagerCallback));
            return Serve();
        }

        int Serve()
        {
            int status = -2;
            ManualResetEvent answered = new ManualResetEvent(false);
            if (form == null)
                SCManager.StopServer();
            else
                SCManager.StartServer(new Action<int, string>((s, m) => { status = s; answered.Set(); }));
            answered.WaitOne(10000);
            return status;
        }

        /// <summary>
        /// The user's share manager connected to host, as when the P2P link to a member is up.
        /// </summary>
        public void Connect(string dir, string userId, string host)
        {
            SCManager.Initialize(ShareTests.UserEnvironment(dir, userId), null);
            SCManager.InitilizeConnection(host);
        }

        public void Send(string toUser, string host, string netId, string text)
        {
            MemberNode contact = new MemberNode(toUser, toUser, string.Empty, string.Empty, 1);
            contact.IP = host;
            Sender.GetInstance().Send(new MsgContent(contact, netId, text));
        }

        /// <summary>
        /// The event the receiving side posted, waiting up to 10 s: {MsgId, userId, Message}.
        /// </summary>
        public object[] Received()
        {
            lock (form.Events)
            {
                if (form.Events.Count == 0)
                    Monitor.Wait(form.Events, 10000);
                UIEventArgs args = form.Events.First();
                return new object[] { args.MsgId, args.hash["userId"], args.hash["Message"] };
            }
        }

        public void Stop()
        {
            SCManager.StopServer();
            SCManager.Destroy();
        }
    }

    [Fact]
    public void ChatMessageSentThroughSenderComesBackThroughTheReceivingSide()
    {
        string dir = ShareTests.NewTempDir();
        AppDomain bobDomain, aliceDomain;
        ChatPeer bob = ChatPeer.Create("bob", out bobDomain);
        ChatPeer alice = ChatPeer.Create("alice", out aliceDomain);
        try
        {
            Assert.Equal(1, bob.Listen(Path.Combine(dir, "b"), "bob"));
            alice.Connect(Path.Combine(dir, "a"), "alice", "127.0.0.1");
            alice.Send("bob", "127.0.0.1", "net1", "Grüße, bob");

            object[] received = bob.Received();
            Assert.Equal((int)LocalP2PMessages.RecMessage, received[0]);
            Assert.Equal("alice", received[1]);
            Assert.Equal("Grüße, bob", Encoding.UTF8.GetString(Convert.FromBase64String((string)received[2])));
        }
        finally
        {
            alice.Stop();
            bob.Stop();
            AppDomain.Unload(aliceDomain);
            AppDomain.Unload(bobDomain);
            Directory.Delete(dir, true);
        }
    }
}
