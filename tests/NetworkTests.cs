using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Leaf.Controls;
using LeafClient;
using LeafClient.CalmeTrovc;
using LeafClient.ui;
using LeafClient.ui.controls;
using Leaf.Components.Controls;
using RallaLix.Model;
using Xunit;
using Settings = NorvaLor.Properties.Settings;
using Timer = System.Windows.Forms.Timer;
using static ClientTests;

/// <summary>
/// Networks and members (003 with the datastore stand-in): a user's own requests from the main
/// window (create, invite, accept or decline, look up, delete, leave) reach the datastore, and
/// what the datastore holds for the user comes back into the window, at sign-in and while signed in.
/// </summary>
public class NetworkTests
{
    /// <summary>
    /// The client (ClientTests.Client) with its main window, in silent mode (no login window), and
    /// two users Ann and Bo signed up.
    /// </summary>
    sealed class Window : IDisposable
    {
        readonly ClientTests.Client client = new ClientTests.Client();
        public readonly CalmeTroervice Service = new CalmeTroervice();
        public readonly MainForm Form;
        public readonly string Ann = SignUp("Ann", "Lee"), Bo = SignUp("Bo", "Ek");

        static string SignUp(string first, string last)
        {
            string user = "n" + Guid.NewGuid().ToString("N").Substring(0, 10);
            Assert.True(new CalmeTroervice().signup(new Contact { username = user, fname = first, lname = last, email = user + "@example.org" }, "secret1"));
            return user;
        }

        /// <summary>
        /// Closes a dialog no step of the test answers (after 15 s), so that the test fails rather
        /// than waits.
        /// </summary>
        readonly Timer guard = new Timer { Interval = 1000 };
        readonly Dictionary<Form, DateTime> dialogs = new Dictionary<Form, DateTime>();

        public Window()
        {
            LeafClientApp.StartAppType = StartAppType.SilentMode;
            Form = new MainForm();
            Assert.True(Form.IsInitialized(new SplashManager()));
            Assert.NotEqual(IntPtr.Zero, Form.Handle);
            guard.Tick += delegate
            {
                foreach (Form dialog in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToArray())
                {
                    if (!dialogs.ContainsKey(dialog))
                        dialogs[dialog] = DateTime.Now;
                    else if (DateTime.Now - dialogs[dialog] > TimeSpan.FromSeconds(15))
                        dialog.Close();
                }
            };
            guard.Start();
        }

        public MainPanel Panel
        {
            get { return (MainPanel)Form.Data; }
        }

        public void SignIn(string user)
        {
            ClientTests.SignIn(Form, user);
        }

        public void SignOut()
        {
            Form.Update(new UIEventArgs(EventType.TriggerLogOut));
        }

        /// <summary>
        /// The network Ann owns with Bo joined, made by the datastore calls the two clients make.
        /// </summary>
        public long Shared()
        {
            long id = Service.createNetwork(Ann, "Friends");
            Assert.True(Service.inviteMember(id, Ann, Bo));
            Assert.True(Service.acceptNetwork(id, Bo));
            return id;
        }

        /// <summary>
        /// The window's one network, once it is shown (null if it is not within 10 s).
        /// </summary>
        public INetworkBase Network()
        {
            Pump(() => Panel.Networks.Count == 1, 10);
            return Panel.Networks.Count == 1 ? Panel.Networks[0] : null;
        }

        /// <summary>
        /// A member (not the user) in the window's network, once it is shown (null if it is not
        /// within 10 s).
        /// </summary>
        public IContactBase Member(string user)
        {
            Pump(() => Panel.Networks.Count == 1 && Panel.Networks[0].Contacts.GetObjectById(user) != null, 10);
            return Panel.Networks.Count == 1 ? Panel.Networks[0].Contacts.GetObjectById(user) : null;
        }

        /// <summary>
        /// The Add Member dialog as the toolbar opens it, shown without waiting.
        /// </summary>
        public UserForm AddMember()
        {
            UserForm form = new UserForm(TypeWindow.AddRemUser, string.Empty, Panel.Networks);
            form.Show(Form);
            return form;
        }

        /// <summary>
        /// Right click on the network's bar, then the menu item.
        /// </summary>
        public void NetworkMenu(string item)
        {
            ExplorerBar bar = ((acclExplorerBar)Field("barCollection")).Bars[0];
            typeof(MainPanel).GetField("selectedBar", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Panel, bar);
            ((MenuItem)Field(item)).PerformClick();
        }

        object Field(string name)
        {
            return typeof(MainPanel).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Panel);
        }

        public void Dispose()
        {
            if (Form.DISPLAY_MODE == DISPLAY_MODE.Application)
                SignOut();
            guard.Dispose();
            LeafClientApp.StartAppType = StartAppType.Normal;
            Form.Dispose();
            client.Dispose();
        }
    }

    static void Click(Form form, string button)
    {
        ((Button)Find(form, button)).PerformClick();
    }

    /// <summary>
    /// Looks text up from the dialog: waits in LookupForm for the look-up's answer and presses
    /// button; the contact rows (first name, last name, user id) and the page's button text.
    /// </summary>
    static string[] LookUp(UserForm form, string text, string button)
    {
        string[] results = null;
        Find(form, "tbLookup").Text = text;
        using (Drive(On<LookupForm>(f =>
        {
            Button close = (Button)Find(f, "btnClose");
            Pump(() => close.Enabled, 10);
            results = ((ListView)Find(f, "lookupList")).Items.Cast<ListViewItem>()
                .Select(i => string.Join(" ", i.SubItems[0].Text, i.SubItems[1].Text, i.SubItems[2].Text))
                .Concat(new[] { Find(f, "btnSelect").Text }).ToArray();
            Click(f, button);
        })))
            Click(form, "btnLookup");
        return results;
    }

    [Fact]
    public void CreateNetworkFromTheToolbarAnEmptyNameIsRefused()
    {
        using (Window window = new Window())
        {
            window.SignIn(window.Ann);
            string message = null;
            using (Drive(
                On<UserForm>(f => Click(f, "btnOK")),
                On<MessageForm>(f => { message = Find(f, "lblMessage").Text; ((IButtonControl)f.AcceptButton).PerformClick(); }),
                On<UserForm>(f => { Find(f, "tbNetworkName").Text = "Friends"; Click(f, "btnOK"); })))
                window.Panel.CreateNetworkDlg();
            Assert.Equal(Settings.Default.LABLE_TEXT_NETWORK_NOTE, message);

            INetworkBase net = window.Network();
            Assert.Equal("My Friends", net.FullNetworkName);
            Assert.Equal(window.Ann, net.NetworkOwner);
            Assert.Equal(net.NetID, window.Service.getNetworks(window.Ann).Single().id.ToString());
        }
    }

    [Fact]
    public void InviteByUserIdThenTheInviteeAccepts()
    {
        using (Window window = new Window())
        {
            window.Service.createNetwork(window.Ann, "Friends");
            window.SignIn(window.Ann);
            Assert.NotNull(window.Network());
            UserForm form = window.AddMember();
            LookUp(form, window.Bo, "btnSelect");
            Click(form, "btnOK");
            // Ann's tree: Bo, not joined yet.
            Assert.Equal(0, window.Member(window.Bo).Status);
            window.SignOut();

            // Bo signs in: the invitation, with the members, asks; yes joins the network.
            string question = null;
            using (Drive(On<QuestionForm>(f => { question = Find(f, "lblMessage").Text; Click(f, "btnYes"); })))
            {
                window.SignIn(window.Bo);
                Assert.NotNull(window.Member(window.Ann));
            }
            Assert.Contains("Ann Lee [" + window.Ann + "]", question);
            Assert.Equal("Ann's Friends", window.Panel.Networks[0].FullNetworkName);
            Pump(() => window.Service.getNetworks(window.Bo).Length == 1, 10);
            Assert.Equal(1, window.Service.getNetworks(window.Ann).Single().members.Single(m => m.username == window.Bo).networkStatus);
        }
    }

    [Fact]
    public void DeclinedInvitationLeavesNoMembership()
    {
        using (Window window = new Window())
        {
            long id = window.Service.createNetwork(window.Ann, "Friends");
            Assert.True(window.Service.inviteMember(id, window.Ann, window.Bo));
            bool asked = false;
            using (Drive(On<QuestionForm>(f => { asked = true; Click(f, "btnNo"); })))
            {
                window.SignIn(window.Bo);
                Pump(() => asked && window.Service.getNetworks(window.Ann).Single().members.Length == 1, 10);
            }
            Assert.True(asked);
            Assert.Equal(0, window.Panel.Networks.Count);
            Assert.Equal(new[] { window.Ann }, window.Service.getNetworks(window.Ann).Single().members.Select(m => m.username));
        }
    }

    [Fact]
    public void LookUpByUserIdNameAndEmailAndInviteAnUnknownAddress()
    {
        using (Window window = new Window())
        {
            window.Service.createNetwork(window.Ann, "Friends");
            window.SignIn(window.Ann);
            Assert.NotNull(window.Network());
            string found = "Bo Ek " + window.Bo;
            UserForm form = window.AddMember();
            Assert.Equal(new[] { found, "Select" }, LookUp(form, window.Bo, "btnClose"));
            Assert.Equal(new[] { found, "Select" }, LookUp(form, "bo EK", "btnClose"));
            Assert.Equal(new[] { found, "Select" }, LookUp(form, window.Bo + "@example.org", "btnClose"));
            // No account: the e-mail page, whose Add invites the address.
            Assert.Equal(new[] { "Add" }, LookUp(form, "zed@example.org", "btnSelect"));
            Click(form, "btnOK");
            Assert.Equal(1, window.Member("zed@example.org").InviteStatus);
        }
    }

    [Fact]
    public void DeleteNetworkFromItsMenu()
    {
        using (Window window = new Window())
        {
            window.Shared();
            window.SignIn(window.Ann);
            Assert.NotNull(window.Member(window.Bo));
            using (Drive(On<QuestionForm>(f => Click(f, "btnYes"))))
                window.NetworkMenu("miCon_DeleteNet");
            Pump(() => window.Panel.Networks.Count == 0, 10);
            Assert.Equal(0, window.Panel.Networks.Count);
            Assert.Contains(string.Format(Settings.Default.DELETE_NETWORK_MESSAGE, "My Friends"), Toasts());
            Assert.Empty(window.Service.getNetworks(window.Bo));
        }
    }

    [Fact]
    public void LeaveNetworkFromItsMenu()
    {
        using (Window window = new Window())
        {
            window.Shared();
            window.SignIn(window.Bo);
            Assert.NotNull(window.Member(window.Ann));
            using (Drive(On<QuestionForm>(f => Click(f, "btnYes"))))
                window.NetworkMenu("miCon_LeaveNetwork");
            Pump(() => window.Panel.Networks.Count == 0, 10);
            Assert.Equal(0, window.Panel.Networks.Count);
            Assert.Equal(new[] { window.Ann }, window.Service.getNetworks(window.Ann).Single().members.Select(m => m.username));
        }
    }

    /// <summary>
    /// The network's settings are written at sign-out to the user's NetConfig.xml and read back at
    /// the next sign-in.
    /// </summary>
    [Fact]
    public void NetworkSettingsAreKeptInNetConfig()
    {
        using (Window window = new Window())
        {
            long id = window.Service.createNetwork(window.Ann, "Friends");
            window.SignIn(window.Ann);
            Assert.True(window.Network().AutoConnect);
            window.SignOut();

            string file = Path.Combine(Utils.Utils.LeafConfiguration.Instance.GetUserDir(window.Ann), "NetConfig.xml");
            string saved = File.ReadAllText(file);
            Assert.Contains(string.Format("<Network NetId=\"{0}\" AutoConnect=\"True\" />", id), saved);
            File.WriteAllText(file, saved.Replace("\"True\"", "\"False\""));
            window.SignIn(window.Ann);
            Assert.False(window.Network().AutoConnect);
        }
    }

    /// <summary>
    /// What another member does while the user is signed in comes into the tree, and its notice
    /// into the tray window.
    /// </summary>
    [Fact]
    public void AcceptAndLeaveByAMemberShowWhileSignedIn()
    {
        using (Window window = new Window())
        {
            long id = window.Service.createNetwork(window.Ann, "Friends");
            Assert.True(window.Service.inviteMember(id, window.Ann, window.Bo));
            window.SignIn(window.Ann);
            Assert.Equal(0, window.Member(window.Bo).Status);

            Assert.True(window.Service.acceptNetwork(id, window.Bo));
            Pump(() => window.Member(window.Bo).Status == 1, 10);
            Assert.Equal(1, window.Member(window.Bo).Status);
            Assert.Contains(string.Format(Settings.Default.ADD_MEMBER_MESSAGE_FOR_OWNER, "My Friends", "Bo Ek [" + window.Bo + "]"), Toasts());

            Assert.True(window.Service.deleteMember(id, window.Bo, window.Bo));
            Pump(() => window.Panel.Networks[0].Contacts.GetObjectById(window.Bo) == null, 10);
            Assert.Null(window.Panel.Networks[0].Contacts.GetObjectById(window.Bo));
            Assert.Contains(string.Format(Settings.Default.DELETE_MEMBER_MESSAGE, "My Friends", "Bo", "Ek"), Toasts());
        }
    }

    /// <summary>
    /// The texts shown in the tray notification windows.
    /// </summary>
    static string[] Toasts()
    {
        return Application.OpenForms.OfType<ToastForm>().SelectMany(f => Texts(f)).ToArray();
    }

    static IEnumerable<string> Texts(Control control)
    {
        return new[] { control.Text }.Concat(control.Controls.Cast<Control>().SelectMany(Texts));
    }
}
