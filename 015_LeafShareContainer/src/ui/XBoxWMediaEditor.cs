using System;
using System.Collections;
using System.Windows.Forms;

using MivoRia.p2p.Share;
using RallaLix.Model;
using RallaLix.Model.utils;
using RallaLix.Model.utils.UI;
using ObdaRa.Utils;

namespace LeafShareContainer.ui {
    /// <summary>
    /// Editor of a network's Xbox share: the network's members, checked where the share is allowed
    /// for them. A network has one share of the type, made under its fixed name on the first
    /// Done; Done allows and disallows the members whose check changed, sets their rules and
    /// tells the network. VPNEditor and VNCEditor are this editor for the Windows Media (VPN) and
    /// the remote desktop (VNC) share.
    /// </summary>
    public class XBoxWMediaEditor : BaseShareEditorForm {
        #region Fields
        private System.Windows.Forms.Label lblSelectUser;
        private System.Windows.Forms.ListView chlbHost;
        private System.Windows.Forms.ColumnHeader clmnAllow;
        private System.Windows.Forms.ColumnHeader clmnName;
        private System.Windows.Forms.ColumnHeader clmnID;
        private System.Windows.Forms.ColumnHeader clmnEmail;
        private System.Windows.Forms.Button btnDone;
        private System.Windows.Forms.Button btnClose;

        private DialogResultExt<object> dResult = null;
        #endregion
        #region Constructor
        public XBoxWMediaEditor() {
            InitializeComponent();
            dResult = new DialogResultExt<object>();
        }
        #endregion
        #region The share type edited
        /// <summary>
        /// VPNEditor and VNCEditor override every member in this region, so a new share kind needs
        /// all five.
        /// </summary>
        protected virtual int EditedShareType {
            get { return ShareBase.XBOX_SHARE; }
        }

        protected virtual string ShareName {
            get { return DEFAULTSHARENAME.XBox; }
        }

        protected virtual string Description {
            get { return "Xbox"; }
        }

        protected virtual MivoRia.p2p.Share.Share NewShare() {
            return new XboxShare();
        }

        /// <summary>
        /// Opens (enable) or closes the user's incoming traffic for the share.
        /// </summary>
        protected virtual void SetRule(string userId, bool enable, IShareBase share) {
            SCManager.SetXBoxRule(userId, this.selectNetwork.NetID, enable, true, share);
        }
        #endregion
        #region IDialogResultExt Members
        /// <summary>
        /// The INetwork among the arguments is the network edited.
        /// </summary>
        public override IDialogResultExt Show(IWin32Window oWner, TypeIcon iCon, params Object[] data) {
            // The last INetwork among the arguments becomes the network edited. Any other argument
            // is ignored.
            foreach (Object o in data) {
                if (o is INetwork) {
                    this.selectNetwork = (INetwork)o;
                }
            }
            dResult.DialogResult = this.ShowDialog(oWner);
            return dResult;
        }
        #endregion
        #region Component Designer generated code
        private void InitializeComponent() {
            this.lblSelectUser = new System.Windows.Forms.Label();
            this.chlbHost = new System.Windows.Forms.ListView();
            this.clmnAllow = new System.Windows.Forms.ColumnHeader();
            this.clmnName = new System.Windows.Forms.ColumnHeader();
            this.clmnID = new System.Windows.Forms.ColumnHeader();
            this.clmnEmail = new System.Windows.Forms.ColumnHeader();
            this.btnDone = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblSelectUser
            // 
            this.lblSelectUser.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblSelectUser.Location = new System.Drawing.Point(16, 11);
            this.lblSelectUser.Name = "lblSelectUser";
            this.lblSelectUser.Size = new System.Drawing.Size(112, 16);
            this.lblSelectUser.Text = "Please select users:";
            // 
            // chlbHost
            // 
            this.chlbHost.CheckBoxes = true;
            this.chlbHost.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
                                                                                        this.clmnAllow,
                                                                                        this.clmnName,
                                                                                        this.clmnID,
                                                                                        this.clmnEmail});
            this.chlbHost.FullRowSelect = true;
            this.chlbHost.Location = new System.Drawing.Point(16, 30);
            this.chlbHost.MultiSelect = false;
            this.chlbHost.Name = "chlbHost";
            this.chlbHost.Size = new System.Drawing.Size(344, 147);
            this.chlbHost.TabIndex = 0;
            this.chlbHost.View = System.Windows.Forms.View.Details;
            this.clmnAllow.Text = "Allow";
            this.clmnAllow.Width = 40;
            this.clmnName.Text = "Name";
            this.clmnName.Width = 120;
            this.clmnID.Text = "ID";
            this.clmnID.Width = 80;
            this.clmnEmail.Text = "Email address";
            this.clmnEmail.Width = 100;
            // 
            // btnDone
            // 
            this.btnDone.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnDone.Location = new System.Drawing.Point(229, 185);
            this.btnDone.Name = "btnDone";
            this.btnDone.Size = new System.Drawing.Size(62, 23);
            this.btnDone.TabIndex = 1;
            this.btnDone.Text = "Done";
            this.btnDone.Click += new System.EventHandler(this.btnDone_Click);
            // 
            // btnClose
            // 
            this.btnClose.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnClose.Location = new System.Drawing.Point(297, 185);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(62, 23);
            this.btnClose.TabIndex = 2;
            this.btnClose.Text = "Close";
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // XBoxWMediaEditor
            // 
            this.AcceptButton = this.btnDone;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(376, 219);
            this.ControlBox = false;
            this.Controls.Add(this.lblSelectUser);
            this.Controls.Add(this.chlbHost);
            this.Controls.Add(this.btnDone);
            this.Controls.Add(this.btnClose);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.KeyPreview = true;
            this.Name = "XBoxWMediaEditor";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Load += new System.EventHandler(this.Editor_Load);
            this.ResumeLayout(false);
        }
        #endregion
        #region Handlers
        /// <summary>
        /// Lists the members the way FShareEditor does: not the default member, not offline, not
        /// with this user's invitation still pending.
        /// </summary>
        private void Editor_Load(object sender, EventArgs e) {
            this.OnLoad();
            this.Text = String.Format("{0} Share for {1} network", this.Description, this.selectNetwork.FullNetworkName);

            MivoRia.p2p.Share.Share share = this.GetShare();
            foreach (IContact con in this.selectNetwork.Contacts) {
                if (con.UserID != DEFAULTID.DefMember && (con.Status != 0) && (con.InviteStatus != (int)InviteStatus.INVITE_BYME_PENDING)) {
                    // The first column is left blank for the check box. The user ID sits at index
                    // 2.
                    string[] subItems = new string[] {String.Empty,
                                                         String.Format("{0} {1}", con.FirstName, con.LastName),
                                                         con.UserID, con.Email};
                    ListViewItem item = new ListViewItem(subItems);
                    // When the network has no share of this type yet, no member starts checked.
                    item.Checked = share != null && share.Alist.Contains(con.UserID);
                    this.chlbHost.Items.Add(item);
                }
            }
        }

        private void btnDone_Click(object sender, System.EventArgs e) {
            MivoRia.p2p.Share.Share share = this.GetShare();
            if (share == null) {
                // The share is made and added before any rules are set, so a Done with nothing
                // checked still leaves an empty share behind.
                share = this.NewShare();
                share.NetId = this.selectNetwork.NetID;
                share.Name = this.ShareName;
                SCManager.ShareManager.AddShare(share);
            }

            // The access list as it stood is compared with the checked rows. Each entry is a user
            // ID paired with true to allow or false to disallow.
            foreach (DictionaryEntry de in this.GetRulesForUsers(new ArrayList(share.Alist.Accesses), this.GetStringArray(chlbHost.CheckedItems))) {
                if ((bool)de.Value) {
                    SCManager.ShareManager.AllowShare(share, (string)de.Key);
                } else {
                    SCManager.ShareManager.DisallowShare(share, (string)de.Key);
                }
                // The rule follows the access change, for disallowed users as well as allowed
                // ones.
                this.SetRule((string)de.Key, (bool)de.Value, share);
            }

            // All the network's contacts are passed on, not only the ones whose check changed.
            this.SendNotify(this.selectNetwork.Contacts);
            this.Close();
        }
        #endregion
        #region Helpers
        private MivoRia.p2p.Share.Share GetShare() {
            // Only the first share of the type is edited. Null means the network has none yet.
            foreach (MivoRia.p2p.Share.Share share in SCManager.ShareManager.GetShares(this.selectNetwork.NetID, this.EditedShareType)) {
                return share;
            }
            return null;
        }
        #endregion
    }
}
