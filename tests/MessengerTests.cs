using System;
using System.Data;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Windows.Forms;
using ObdaRa.Utils;
using RallaLix.Model;
using RallaLix.Model.plugin.IM;
using utils.plugins;
using Xunit;

/// <summary>
/// The chat plug-in (lnmessenger.dll) as the client reaches it: through PluginManager from the install folder.
/// </summary>
public class MessengerTests
{
    /// <summary>
    /// A minimal IContact with fixed values. Only UserID differs, and the window title and the log
    /// prefix are built from it.
    /// </summary>
    class Contact : IContact
    {
        public Contact(string userId) { UserID = userId; }
        public string UserID { get; private set; }
        public string FirstName { get { return "First"; } }
        public string LastName { get { return "Last"; } }
        public string FullName { get { return "First Last"; } }
        public string Email { get { return string.Empty; } }
        public int Status { get { return 0; } }
        public int InviteStatus { get { return 0; } }
        public string IP { get { return "127.0.0.1"; } }
        public bool IsConnected { get { return true; } }
        public IVirtualP2PConn VirtualConn { get { return null; } }
        public IRDCSettings RDCSettings { get; set; }
        public void GetObjectData(SerializationInfo info, StreamingContext context) { }
    }

    /// <summary>
    /// The database is configured first because the received-message test reads history back
    /// through DBConnection.Instance.
    /// </summary>
    static MessengerTests()
    {
        TestEnvironment.ConfigureDatabase();
        PluginManager.Initialize();
    }

    [Fact]
    public void LoaderCreatesTheChatPluginFromTheInstallFolder()
    {
        IIMManager im = Assert.IsAssignableFrom<IIMManager>(PluginManager.Instance.GetPlugin(PLUGINID.IM));
        Assert.Equal("IM", im.Name);
        // Repeated lookups return the same plug-in instance.
        Assert.Same(im, PluginManager.Instance.GetPlugin(PLUGINID.IM));
    }

    [Fact]
    public void ReceivedMessageLandsInTheOpenWindowAndInHistory()
    {
        IIMManager im = (IIMManager)PluginManager.Instance.GetPlugin(PLUGINID.IM);
        Contact owner = new Contact("chat-owner"), partner = new Contact("chat-partner");
        im.Owner = owner;
        // The history flag is on for the partner, and the stored incoming row is asserted below.
        DBConnection.Instance.SetHistoryFlag(partner.UserID, true);

        // As MainPanel does on a peer's message: open (or raise) the window, then hand the body on.
        string text = "Grüße | BODY$ 1";
        // An empty body opens the window without writing a line to the log.
        im.IMWindow.Show(new MsgContent(partner, "net1", ""), false);
        im.Chat.Receiver.Receive(new MsgContent(partner, "net1", Convert.ToBase64String(Encoding.UTF8.GetBytes(text))));

        Form window = Application.OpenForms.Cast<Form>().Single(f => f.Name == "MessengerForm");
        try
        {
            Assert.True(window.Visible);
            Assert.Equal("Leaf Chat: chat-partner - chat-owner", window.Text);
            RichTextBox log = (RichTextBox)window.Controls.Find("txtRead", true)[0];
            // The log shows the sender's id, " : ", a newline, then the body.
            Assert.Equal("chat-partner : " + "\n" + text, log.Text);

            DataTable stored = DBConnection.Instance.GetInMessages(owner.UserID, partner.UserID);
            Assert.Equal(text, (string)Assert.Single(stored.Rows.Cast<DataRow>())["Messages"]);
        }
        finally
        {
            // Closed in finally so that a failed assertion does not leave a second window for the
            // Single lookups.
            window.Close();
        }

        // Closing the window lets the partner's next message open a new one.
        im.IMWindow.Show(new MsgContent(partner, "net1", ""), false);
        Form reopened = Application.OpenForms.Cast<Form>().Single(f => f.Name == "MessengerForm");
        // A new form instance, not the closed one raised again.
        Assert.NotSame(window, reopened);
        reopened.Close();
    }
}
