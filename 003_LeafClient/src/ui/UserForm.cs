using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Leaf.Controls;
using LeafClient.CalmeTrovc;
using LeafClient.ui.helpers;
using NorvaLor.Properties;
using ObdaRa.Utils;
using RallaLix.Model;
using RallaLix.Model.Collection;
using RallaLix.Model.utils;
using RallaLix.Model.utils.UI;

namespace LeafClient.ui
{
    /// <summary>
    /// What the network dialog is opened for.
    /// </summary>
    public enum TypeWindow
    {
        AddRemUser,
        CreateNet,
        Property
    }

    /// <summary>
    /// The network dialog. CreateNet: the new network's name. AddRemUser: one of the user's own
    /// networks, its members, and members to invite, found with LookupForm (by Leaf ID, "First
    /// Last" or e-mail; an address with no account is invited by e-mail). Property: one network,
    /// its owner and members; its owner may invite as above. OK queues the notifications for the
    /// datastore with the owner's (the main window's) MainThreadManager.
    /// </summary>
    public class UserForm : Form, ILookupContainer
    {
        #region controls
        private Label lblName;
        private TextBox tbNetworkName;
        private Label lblNetwork;
        private ComboBox cbNetworks;
        private Label lblLookup;
        private TextBox tbLookup;
        private Button btnLookup;
        private ListView lvMembers;
        private ColumnHeader chName;
        private ColumnHeader chUser;
        private ColumnHeader chEmail;
        private ColumnHeader chStatus;
        private Button btnOK;
        private Button btnCancel;
        #endregion

        private TypeWindow typeWindow;
        /// <summary>
        /// The networks offered, in the order of cbNetworks.
        /// </summary>
        private List<INetworkBase> offered = new List<INetworkBase>();
        /// <summary>
        /// The contacts to invite to the network chosen.
        /// </summary>
        private List<Contact> added = new List<Contact>();

        public UserForm(TypeWindow type, string netId, ReadOnlyNetworkCollection networks)
        {
            typeWindow = type;
            InitializeComponent();

            // Two levels of choice: CreateNet, then AddRemUser, and anything else is the
            // properties title.
            Text = type == TypeWindow.CreateNet ? "Create Network" : type == TypeWindow.AddRemUser ? "Add Member" : "Network Properties";

            foreach (INetworkBase net in networks)
            {
                // Owners are compared with Me by exact string, so Me must be the full user id.
                if ((type == TypeWindow.AddRemUser && net.NetworkOwner == Me) || (type == TypeWindow.Property && net.NetID == netId))
                {
                    offered.Add(net);
                    cbNetworks.Items.Add(net.FullNetworkName);
                }
            }

            bool create = type == TypeWindow.CreateNet;
            lblName.Visible = tbNetworkName.Visible = create;
            // Creating a network shows only the name box; every other type hides it and shows the
            // network and member controls.
            lblNetwork.Visible = cbNetworks.Visible = lblLookup.Visible = tbLookup.Visible = btnLookup.Visible = lvMembers.Visible = !create;
            if (create)
            {
                ClientSize = new System.Drawing.Size(420, 104);
                btnOK.Top = btnCancel.Top = 70;
                btnOK.Text = "Create";
            }
            if (type == TypeWindow.Property)
            {
                cbNetworks.Enabled = false;
                // Only the owner invites.
                if (offered.Count == 0 || offered[0].NetworkOwner != Me)
                {
                    lblLookup.Enabled = tbLookup.Enabled = btnLookup.Enabled = false;
                    btnOK.Visible = false;
                    btnCancel.Text = "Close";
                }
            }
            // Setting the index raises SelectedIndexChanged, which fills the member list, so it
            // comes last. With no networks no index is set, and SelectedNetwork stays null.
            if (offered.Count > 0)
                cbNetworks.SelectedIndex = 0;
        }

        #region InitializeComponent
        private void InitializeComponent()
        {
            this.lblName = new Label();
            this.tbNetworkName = new TextBox();
            this.lblNetwork = new Label();
            this.cbNetworks = new ComboBox();
            this.lblLookup = new Label();
            this.tbLookup = new TextBox();
            this.btnLookup = new Button();
            this.lvMembers = new ListView();
            this.chName = new ColumnHeader();
            this.chUser = new ColumnHeader();
            this.chEmail = new ColumnHeader();
            this.chStatus = new ColumnHeader();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            //
            // lblName
            //
            this.lblName.Location = new System.Drawing.Point(12, 12);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(396, 18);
            this.lblName.Text = Settings.Default.LABLE_TEXT_NETWORK_NOTE;
            //
            // tbNetworkName
            //
            this.tbNetworkName.Location = new System.Drawing.Point(12, 36);
            this.tbNetworkName.Name = "tbNetworkName";
            this.tbNetworkName.Size = new System.Drawing.Size(396, 20);
            this.tbNetworkName.TabIndex = 0;
            //
            // lblNetwork
            //
            this.lblNetwork.Location = new System.Drawing.Point(12, 15);
            this.lblNetwork.Name = "lblNetwork";
            this.lblNetwork.Size = new System.Drawing.Size(60, 18);
            this.lblNetwork.Text = "Network:";
            //
            // cbNetworks
            //
            this.cbNetworks.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbNetworks.Location = new System.Drawing.Point(76, 12);
            this.cbNetworks.Name = "cbNetworks";
            this.cbNetworks.Size = new System.Drawing.Size(332, 21);
            this.cbNetworks.TabIndex = 1;
            this.cbNetworks.SelectedIndexChanged += new EventHandler(this.cbNetworks_SelectedIndexChanged);
            //
            // lblLookup
            //
            this.lblLookup.Location = new System.Drawing.Point(12, 44);
            this.lblLookup.Name = "lblLookup";
            this.lblLookup.Size = new System.Drawing.Size(396, 18);
            this.lblLookup.Text = "Leaf ID, full name or e-mail address of the member to add:";
            //
            // tbLookup
            //
            this.tbLookup.Location = new System.Drawing.Point(12, 64);
            this.tbLookup.Name = "tbLookup";
            this.tbLookup.Size = new System.Drawing.Size(314, 20);
            this.tbLookup.TabIndex = 2;
            //
            // btnLookup
            //
            this.btnLookup.Location = new System.Drawing.Point(332, 62);
            this.btnLookup.Name = "btnLookup";
            this.btnLookup.Size = new System.Drawing.Size(76, 23);
            this.btnLookup.TabIndex = 3;
            this.btnLookup.Text = "Look up";
            this.btnLookup.Click += new EventHandler(this.btnLookup_Click);
            //
            // lvMembers
            //
            this.lvMembers.Columns.AddRange(new ColumnHeader[] { this.chName, this.chUser, this.chEmail, this.chStatus });
            this.lvMembers.FullRowSelect = true;
            this.lvMembers.Location = new System.Drawing.Point(12, 94);
            this.lvMembers.MultiSelect = false;
            this.lvMembers.Name = "lvMembers";
            this.lvMembers.Size = new System.Drawing.Size(396, 150);
            this.lvMembers.TabIndex = 4;
            this.lvMembers.View = View.Details;
            this.chName.Text = "Name";
            this.chName.Width = 110;
            this.chUser.Text = "User ID";
            this.chUser.Width = 80;
            this.chEmail.Text = "Email Address";
            this.chEmail.Width = 110;
            this.chStatus.Text = "Status";
            this.chStatus.Width = 90;
            //
            // btnOK
            //
            this.btnOK.Location = new System.Drawing.Point(252, 254);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 5;
            this.btnOK.Text = "OK";
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            //
            // btnCancel
            //
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(333, 254);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 6;
            this.btnCancel.Text = "Cancel";
            //
            // UserForm
            //
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(420, 288);
            this.Controls.AddRange(new Control[] { this.lblName, this.tbNetworkName, this.lblNetwork, this.cbNetworks,
                this.lblLookup, this.tbLookup, this.btnLookup, this.lvMembers, this.btnOK, this.btnCancel });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "UserForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ResumeLayout(false);
        }
        #endregion

        private static string Me
        {
            get { return Utils.Utils.LeafConfiguration.Instance.UserSettings.Name; }
        }

        private INetworkBase SelectedNetwork
        {
            // cbNetworks and offered are filled together in the same order, so the index maps
            // straight into offered.
            get { return cbNetworks.SelectedIndex == -1 ? null : offered[cbNetworks.SelectedIndex]; }
        }

        private void ShowError(string text)
        {
            new SafetyWindowShower<MessageForm>().Show(this, TypeIcon.Error, Settings.Default.MSGBOX_CAPTION_VALIDATE, text);
        }

        /// <summary>
        /// Adding members needs a network of the user's own.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // Checked once the dialog is shown, not in the constructor; Close then ends the dialog
            // without OK.
            if (typeWindow == TypeWindow.AddRemUser && offered.Count == 0)
            {
                new SafetyWindowShower<MessageForm>().Show(this, TypeIcon.Info, Settings.Default.DEFAULT_CAPTION, Settings.Default.WARNING_NECESSARY_TO_CREATE_NETWORK);
                Close();
            }
        }

        /// <summary>
        /// The members of the network chosen; the contacts to invite start anew.
        /// </summary>
        private void cbNetworks_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Contacts chosen for one network are dropped, not carried to another.
            added.Clear();
            lvMembers.Items.Clear();
            foreach (IContactBase member in SelectedNetwork.Contacts)
            {
                // DEFAULTID.DefMember entries are not listed.
                if (member.UserID == DEFAULTID.DefMember)
                    continue;
                // An e-mail invitation is shown before the connection state. For example, an
                // invited member who is connected still reads "invited by e-mail".
                string status = member.InviteStatus == (int)InviteState.Invited ? "invited by e-mail"
                    : member.Status == (int)UserState.isConnected ? "joined" : "not joined";
                lvMembers.Items.Add(new ListViewItem(new string[] { member.FullName, member.UserID, member.Email, status }));
            }
        }

        /// <summary>
        /// The text is an e-mail address (with @), "First Last", or a Leaf ID.
        /// </summary>
        private void btnLookup_Click(object sender, EventArgs e)
        {
            string text = tbLookup.Text.Trim();
            string[] search;
            LookUpType type;

            if (text.Length == 0)
            {
                ShowError(Settings.Default.ERR_TB_FIELD_LOOKUP);
                return;
            }
            // Any @ takes the e-mail path, so such text is never looked up as an id or a name.
            if (text.IndexOf('@') != -1)
            {
                if (!StringUtils.VerifyEmail(text))
                {
                    ShowError(string.Format(Settings.Default.REGISTRATION_DLG_ERR_EMAIL_FORMAT, "Email"));
                    return;
                }
                search = new string[] { text };
                type = LookUpType.Email;
            }
            else
            {
                // A null separator splits on whitespace, and empty entries are dropped. For
                // example, "Ann  Lee" gives ["Ann", "Lee"]. The text is non-empty after Trim, so
                // at least one part remains.
                search = text.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (search.Length > 2)
                {
                    ShowError(Settings.Default.USER_DLG_ERR_LOOKUPTEXT_FORMAT);
                    return;
                }
                foreach (string part in search)
                {
                    if (!StringUtils.VerifyUserName(part))
                    {
                        ShowError(Settings.Default.USER_DLG_LOOKUP);
                        return;
                    }
                }
                // Only a single word equal to one's own id is refused. One's own "First Last" or
                // e-mail passes this check.
                if (search.Length == 1 && search[0] == Me)
                {
                    ShowError(Settings.Default.ERROR_LOOKUP_YOURSELF);
                    return;
                }
                type = search.Length == 2 ? LookUpType.FLName : LookUpType.UserId;
            }

            // Retry: the look-up is asked for again.
            while (LookupForm.Show(this, search, type) == DialogResult.Retry)
            {
            }
        }

        /// <summary>
        /// The contact chosen in LookupForm joins the list of contacts to invite, unless it is the
        /// network's owner or already in the network or the list.
        /// </summary>
        public bool OnLookup(Contact contact)
        {
            INetworkBase net = SelectedNetwork;
            // userStatus 1 is the contact invited by e-mail (see btnOK_Click). Its key is the
            // address; every other contact's key is the user name.
            string id = contact.userStatus == 1 ? contact.email : contact.username;

            if (contact.username == net.NetworkOwner)
            {
                ShowError(Settings.Default.ERR_USER_OWNER_NETWORK);
                return false;
            }
            // Duplicates are checked by the same key against both the network's members and the
            // contacts already added.
            if (net.Contacts.GetObjectById(id) != null || added.Exists(delegate(Contact c) { return (c.userStatus == 1 ? c.email : c.username) == id; }))
            {
                ShowError(string.Format(Settings.Default.ERR_USER_ALREADY_EXIST, id));
                return false;
            }

            added.Add(contact);
            lvMembers.Items.Add(new ListViewItem(new string[] { string.Format("{0} {1}", contact.fname, contact.lname), contact.username, contact.email, "to be invited" }));
            return true;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // The dialog must be shown with the MainForm as owner; otherwise the cast throws.
            MainThreadManager manager = ((MainForm)Owner).MainThreadManager;

            if (typeWindow == TypeWindow.CreateNet)
            {
                // Trimmed first, so a name of only spaces is refused. The trimmed name is the one
                // sent.
                if (StringUtils.IsEmpty(tbNetworkName.Text.Trim()))
                {
                    ShowError(Settings.Default.LABLE_TEXT_NETWORK_NOTE);
                    tbNetworkName.Select();
                    return;
                }
                LocalCreateNetworkNotification command = new LocalCreateNetworkNotification();
                command.name = tbNetworkName.Text.Trim();
                command.username = Me;
                // Queued only; the dialog closes without waiting for the datastore.
                manager.AddMessage(command);
            }
            else
            {
                // With nothing added, no message is queued, yet the dialog still ends with OK.
                foreach (Contact contact in added)
                {
                    NetworkMemberNotification command;
                    if (contact.userStatus == 1)
                    {
                        command = new LocalInviteMemberByEmailNotification();
                        command.member = contact.email;
                    }
                    else
                    {
                        command = new LocalInviteMemberNotification();
                        command.member = contact.username;
                    }
                    // NetID must be a decimal number; otherwise Convert.ToInt64 throws
                    // FormatException.
                    command.network = Convert.ToInt64(SelectedNetwork.NetID);
                    command.username = Me;
                    manager.AddMessage(command);
                }
            }

            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
