/*
 * Runs a modal dialog that adds a folder share to a network or edits an existing one: it picks
 * which network contacts may use it and whether writing is allowed. Show reads a path, an INetwork
 * and a network collection from its arguments. An empty path means add mode; otherwise the form is
 * in edit mode and the path cannot be changed. During load the contact list is filled, either
 * checked from the existing share's access list or all unchecked. Done then updates the matching
 * share's rules, or checks for duplicates, creates the system share and registers a new FileShare
 * for the checked users. Closing the form disposes it.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Leaf.Controls;

using RallaLix.Model;
using RallaLix.Model.Collection;
using RallaLix.Model.utils;
using RallaLix.Model.utils.UI;
using ObdaRa.Utils;

using LeafShareContainer.utils;

namespace LeafShareContainer.ui {
    public class FShareEditor : BaseShareEditorForm {
        #region Fields
        private System.Windows.Forms.Label lblShare;
        private System.Windows.Forms.TextBox tbShared;
        private System.Windows.Forms.CheckBox chbReadWrite;
        private System.Windows.Forms.Button btnDone;
        private System.Windows.Forms.Button btnBrowse;
        private ReadOnlyNetworkCollection networks = null;
        private System.Windows.Forms.ListView chlbHost;
        private System.Windows.Forms.ColumnHeader clmnAllow;
        private System.Windows.Forms.ColumnHeader clmnName;
        private System.Windows.Forms.ColumnHeader clmnID;
        private System.Windows.Forms.ColumnHeader clmnEmail;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.Label lblSelectUser;
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Single result object for this form; Show sets its DialogResult from ShowDialog and
        /// returns it.
        /// </summary>
        private DialogResultExt<object> dResult = null;
        /// <summary>
        /// Set in Show before the dialog opens; used as the share remark in CreateShareFolder and
        /// formatted into the other-network duplicate warning.
        /// </summary>
        private string description = String.Empty;
        /// <summary>
        /// Chosen in Show from whether the path text is empty; it drives the title, locking of the
        /// path controls, how LoadList fills rows and which branch Done takes first.
        /// </summary>
        private bool IsEdit = true;
        #endregion
        #region Constructor
        public FShareEditor() {
            InitializeComponent();
            dResult = new DialogResultExt<object>();

        }
        #endregion
        #region Methods
        #region Public
        #region override
        /// <summary>
        /// Runs from the Closed handler as well as normal disposal. It resets the controls and
        /// detaches the handlers before releasing the designer components.
        /// </summary>
        protected override void Dispose(bool disposing) {
            chbReadWrite.Checked = false;
            tbShared.Text = String.Empty;
            chlbHost.Items.Clear();

            this.btnBrowse.Click -= new System.EventHandler(this.btnBrowse_Click);
            this.btnDone.Click -= new System.EventHandler(this.btnDone_Click);
            this.btnClose.Click -= new System.EventHandler(this.btnClose_Click);
            this.chlbHost.ColumnClick -= new System.Windows.Forms.ColumnClickEventHandler(this.chlbHost_ColumnClick);
            this.Load -= new System.EventHandler(this.EditingForm_Load);
            this.Closed -= new System.EventHandler(this.EditingForm_Closed);
            this.chlbHost.ItemCheck -= new System.Windows.Forms.ItemCheckEventHandler(this.chlbHost_ItemCheck);


            if (disposing) {
                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region IDialogResultExt Members

        /// <summary>
        /// Arguments are matched by runtime type, so order does not matter, but a later argument of
        /// the same type overwrites an earlier one. Unrecognised arguments are ignored.
        /// </summary>
        public override IDialogResultExt Show(System.Windows.Forms.IWin32Window oWner, TypeIcon iCon, params Object[] data) {
            foreach (Object o in data) {
                if (o is String) {
                    this.tbShared.Text = (String)o;
                } else if (o is INetwork) {
                    this.selectNetwork = (INetwork)o;
                } else if (o is ReadOnlyNetworkCollection) {
                    this.networks = (ReadOnlyNetworkCollection)o;
                }
            }
            description = "Shared files";
            // Example: passing "C:\Data" with a network opens edit mode; passing only the network
            // leaves the text empty and opens add mode.
            if (StringUtils.IsEmpty(this.tbShared.Text)) {
                this.IsEdit = false;
            } else {
                this.IsEdit = true;
            }

            // Blocks until the form closes. EditingForm_Load runs inside this call, so the network
            // must already be set from the arguments or the title formatting fails.
            dResult.DialogResult = this.ShowDialog(oWner);

            return dResult;
        }

        #endregion


        #endregion
        #endregion
        #region Private
        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.lblShare = new System.Windows.Forms.Label();
            this.tbShared = new System.Windows.Forms.TextBox();
            this.btnBrowse = new System.Windows.Forms.Button();
            this.chbReadWrite = new System.Windows.Forms.CheckBox();
            this.btnDone = new System.Windows.Forms.Button();
            this.chlbHost = new System.Windows.Forms.ListView();
            this.clmnAllow = new System.Windows.Forms.ColumnHeader();
            this.clmnName = new System.Windows.Forms.ColumnHeader();
            this.clmnID = new System.Windows.Forms.ColumnHeader();
            this.clmnEmail = new System.Windows.Forms.ColumnHeader();
            this.btnClose = new System.Windows.Forms.Button();
            this.lblSelectUser = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lblShare
            // 
            this.lblShare.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblShare.Location = new System.Drawing.Point(18, 11);
            this.lblShare.Name = "lblShare";
            this.lblShare.Size = new System.Drawing.Size(80, 16);
            this.lblShare.TabIndex = 0;
            this.lblShare.Text = "Shared folder:";
            this.lblShare.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tbShared
            // 
            this.tbShared.Location = new System.Drawing.Point(92, 10);
            this.tbShared.Name = "tbShared";
            this.tbShared.Size = new System.Drawing.Size(200, 20);
            this.tbShared.TabIndex = 1;
            this.tbShared.Text = "";
            this.tbShared.TextChanged += new System.EventHandler(this.tbShared_TextChanged);
            // 
            // btnBrowse
            // 
            this.btnBrowse.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnBrowse.Location = new System.Drawing.Point(297, 10);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.TabIndex = 2;
            this.btnBrowse.Text = "Browse";
            this.btnBrowse.Size = new System.Drawing.Size(62, 20);
            this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
            // 
            // chbReadWrite
            // 
            this.chbReadWrite.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.chbReadWrite.Location = new System.Drawing.Point(16, 181);
            this.chbReadWrite.Name = "chbReadWrite";
            this.chbReadWrite.TabIndex = 6;
            this.chbReadWrite.Text = "Write access";
            // 
            // btnDone
            // 
            this.btnDone.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnDone.Location = new System.Drawing.Point(229, 202);
            this.btnDone.Name = "btnDone";
            this.btnDone.TabIndex = 7;
            this.btnDone.Text = "Done";
            this.btnDone.Size = new System.Drawing.Size(62, 20);
            this.btnDone.Click += new System.EventHandler(this.btnDone_Click);
            // 
            // chlbHost
            // 
            this.chlbHost.Activation = System.Windows.Forms.ItemActivation.OneClick;
            this.chlbHost.CheckBoxes = true;
            this.chlbHost.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
                                                                                        this.clmnAllow,
                                                                                        this.clmnName,
                                                                                        this.clmnID,
                                                                                        this.clmnEmail});
            this.chlbHost.FullRowSelect = true;
            this.chlbHost.Location = new System.Drawing.Point(16, 57);
            this.chlbHost.MultiSelect = false;
            this.chlbHost.Name = "chlbHost";
            this.chlbHost.Size = new System.Drawing.Size(344, 120);
            this.chlbHost.TabIndex = 8;
            this.chlbHost.View = System.Windows.Forms.View.Details;
            this.chlbHost.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.chlbHost_ColumnClick);
            this.chlbHost.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.chlbHost_ItemCheck);
            // 
            // clmnAllow
            // 
            this.clmnAllow.Text = "Allow";
            this.clmnAllow.Width = 40;
            // 
            // clmnName
            // 
            this.clmnName.Text = "Name";
            this.clmnName.Width = 120;
            // 
            // clmnID
            // 
            this.clmnID.Text = "ID";
            this.clmnID.Width = 80;
            // 
            // clmnEmail
            // 
            this.clmnEmail.Text = "Email address";
            this.clmnEmail.Width = 100;
            // 
            // btnClose
            // 
            this.btnClose.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnClose.Location = new System.Drawing.Point(297, 202);
            this.btnClose.Name = "btnClose";
            this.btnClose.TabIndex = 9;
            this.btnClose.Text = "Close";
            this.btnClose.Size = new System.Drawing.Size(62, 20);
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // lblSelectUser
            // 
            this.lblSelectUser.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblSelectUser.Location = new System.Drawing.Point(16, 38);
            this.lblSelectUser.Name = "lblSelectUser";
            this.lblSelectUser.Size = new System.Drawing.Size(112, 16);
            this.lblSelectUser.TabIndex = 10;
            this.lblSelectUser.Text = "Please select users:";
            // 
            // EditingForm
            // 
            this.AcceptButton = this.btnDone;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(376, 234);
            this.ControlBox = false;
            this.Controls.Add(this.lblSelectUser);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.chlbHost);
            this.Controls.Add(this.btnDone);
            this.Controls.Add(this.chbReadWrite);
            this.Controls.Add(this.btnBrowse);
            this.Controls.Add(this.tbShared);
            this.Controls.Add(this.lblShare);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.KeyPreview = true;
            this.Name = "EditingForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Load += new System.EventHandler(this.EditingForm_Load);
            this.Closed += new System.EventHandler(this.EditingForm_Closed);
            this.ResumeLayout(false);

        }
        #endregion
        #region Handlers
        /// <summary>
        /// Also fires when Browse fills the path, so Done is re-evaluated for either input route.
        /// </summary>
        private void tbShared_TextChanged(object sender, EventArgs e) {
            this.EnableDoneButton();
        }

        /// <summary>
        /// ItemCheck is raised before the item's state changes, so CheckedItems still holds the old
        /// set; the overload taking the event args adjusts for the pending value.
        /// </summary>
        private void chlbHost_ItemCheck(object sender, ItemCheckEventArgs e) {
            this.EnableDoneButton(e);
        }

        /// <summary>
        /// Each header click installs a new comparer keyed by the clicked column index and re-sorts
        /// at once.
        /// </summary>
        private void chlbHost_ColumnClick(object sender, ColumnClickEventArgs e) {
            this.chlbHost.ListViewItemSorter = new ListViewItemComparer(e.Column);
            this.chlbHost.Sort();
        }

        /// <summary>
        /// Disposal on close means a form instance cannot be shown again once Show returns.
        /// </summary>
        private void EditingForm_Closed(object sender, EventArgs e) {
            this.Dispose();
        }

        private void EditingForm_Load(object sender, EventArgs e) {
            this.OnLoad();
            if (this.IsEdit) {
                this.tbShared.Enabled = false;
                this.btnBrowse.Enabled = false;
                this.Text = String.Format("Edit Folder Share for {0} network", this.selectNetwork.FullNetworkName);
            } else {
                this.tbShared.Enabled = true;
                this.btnBrowse.Enabled = true;
                this.Text = String.Format("Add Folder Share to {0} network", this.selectNetwork.FullNetworkName);
            }

            // The list is loaded before Done is evaluated, so in edit mode a share with allowed
            // users starts with Done enabled.
            this.LoadList();
            this.EnableDoneButton();
        }

        /// <summary>
        /// The browser is rooted at the Desktop and offers no new-folder button. Cancelling leaves
        /// the current path untouched.
        /// </summary>
        private void btnBrowse_Click(object sender, System.EventArgs e) {

            FolderBrowserDialog browseDlg = new FolderBrowserDialog();
            browseDlg.Description = "Select the directory that you want to use as the share.";
            browseDlg.ShowNewFolderButton = false;
            browseDlg.RootFolder = Environment.SpecialFolder.Desktop;

            DialogResult res = browseDlg.ShowDialog(this);

            if (res == DialogResult.OK) {
                this.tbShared.Text = browseDlg.SelectedPath;
            }
        }

        private void btnDone_Click(object sender, System.EventArgs e) {

            // An empty path closes the dialog without creating or changing any share.
            if (this.tbShared.Text.Equals(String.Empty)) {
                this.Close();
                return;
            }
            SCManager.EnableGuest();
            // The last path segment is the first candidate share name; VerifySelectedShare may
            // replace it.
            string name = this.GetNameFolder(this.tbShared.Text);
            bool fSameShare = false;
            // Edit mode: every share of this network with exactly this path is updated in place,
            // and fSameShare then stops the add branch from running.
            if (this.IsEdit) {
                foreach (MivoRia.p2p.Share.Share share in SCManager.ShareManager.GetShares(this.selectNetwork.NetID)) {
                    if (share.Path == this.tbShared.Text) {
                        fSameShare = true;
                        share.Access = this.chbReadWrite.Checked;
                        SCManager.ShareManager.AddShare(share);
                        // Each entry is keyed by a user ID string; a false value revokes that
                        // user's access and file rule, a true value grants both.
                        ArrayList alist = new ArrayList(share.Alist.Accesses);
                        foreach (DictionaryEntry de in this.GetRulesForUsers(alist, this.GetStringArray(chlbHost.CheckedItems))) {
                            if (!(bool)de.Value) {
                                SCManager.ShareManager.DisallowShare(share, (string)de.Key);
                                SCManager.SetFileRule((string)de.Key, this.selectNetwork.NetID, false, true);
                            }
                            if ((bool)de.Value) {
                                SCManager.ShareManager.AllowShare(share, (string)de.Key);
                                SCManager.SetFileRule((string)de.Key, this.selectNetwork.NetID, true, true);
                            }
                        }

                        this.SendNotify(this.selectNetwork.Contacts);
                        NetApi32Helper.SetSecurityAttr(this.tbShared.Text);
                        NetApi32Helper.SetPermissionsAttr(name, this.chbReadWrite.Checked);
                    }
                }
            }

            // Add mode, or an edit that matched no share: refuse if the path is already shared
            // here, or on another network unless that share is a p2pDownload. Each match shows its
            // own warning, and the dialog still closes afterwards.
            if (!fSameShare) {
                foreach (MivoRia.p2p.Share.Share share in SCManager.ShareManager.GetShares()) {
                    if (share.NetId == this.selectNetwork.NetID && share.Path == this.tbShared.Text) {

                        SafetyWindowShower<MessageForm> shower = new SafetyWindowShower<MessageForm>();
                        shower.Show(this, TypeIcon.WARNING, NorvaLor.Properties.Settings.Default.DEFAULT_CAPTION,
                            NorvaLor.Properties.Settings.Default.SHARE_ALREADY_EXIST_CURR_NET);
                        fSameShare = true;
                    }

                }
                foreach (MivoRia.p2p.Share.Share share in SCManager.ShareManager.GetShares()) {
                    if (share.NetId != this.selectNetwork.NetID && share.Path == this.tbShared.Text && share.Type != TypeOfShare.p2pDownload) {
                        SafetyWindowShower<MessageForm> shower = new SafetyWindowShower<MessageForm>();
                        shower.Show(this, TypeIcon.WARNING, NorvaLor.Properties.Settings.Default.DEFAULT_CAPTION, 
                            String.Format(NorvaLor.Properties.Settings.Default.SHARE_ALREADY_EXIST_OTHER_NET, share.Name, 
                                this.description, this.selectNetwork.NetworkName));
                        
                        fSameShare = true;
                    }

                }
                if (!fSameShare) {
                    // On failure the method returns without closing, so the user can change the
                    // path or selection and press Done again.
                    if (!this.VerifySelectedShare(this.tbShared.Text, ref name)) {
                        return;
                    }



                    // The alias is the final share name, which may come from an existing system
                    // share or a name the user typed.
                    MivoRia.p2p.Share.FileShare fs = new MivoRia.p2p.Share.FileShare(this.tbShared.Text, this.chbReadWrite.Checked);
                    fs.NetId = this.selectNetwork.NetID;
                    fs.Alias = name;
                    SCManager.ShareManager.AddShare(fs);

                    // SubItems[2] is the user ID column, following the row layout built in
                    // LoadList and GetDefNetworks.
                    foreach (ListViewItem item in chlbHost.CheckedItems) {
                        SCManager.ShareManager.AllowShare(fs, item.SubItems[2].Text);
                        SCManager.SetFileRule(item.SubItems[2].Text, this.selectNetwork.NetID, true, true);
                    }

                    this.SendNotify(fs.Contacts);
                    NetApi32Helper.SetSecurityAttr(this.tbShared.Text);
                    NetApi32Helper.SetPermissionsAttr(name, this.chbReadWrite.Checked);
                }

            }

            // Closing raises Closed, which disposes the form.
            this.Close();
        }



        #endregion
        #region Helpers
        /// <summary>
        /// Uses the pre-change CheckedItems.Count with e.NewValue. For example, count 0 and
        /// checking enables Done; count 1 and unchecking disables it, since the last user is being
        /// removed. A count above 1 enables it either way. Count 1 while checking matches no branch
        /// and leaves the button as it is. An empty path always disables it.
        /// </summary>
        private void EnableDoneButton(ItemCheckEventArgs e) {
            if (this.tbShared.Text == String.Empty || ((chlbHost.CheckedItems.Count == 0) && ((int)e.NewValue == (int)CheckState.Unchecked))) {
                this.btnDone.Enabled = false;
                return;
            }

            if (this.tbShared.Text != String.Empty && chlbHost.CheckedItems.Count == 0 && e.NewValue == CheckState.Checked) {
                this.btnDone.Enabled = true;
                return;
            }

            if (this.tbShared.Text == String.Empty || (chlbHost.CheckedItems.Count == 1 && ((int)e.NewValue == (int)CheckState.Unchecked))) {
                this.btnDone.Enabled = false;
                return;
            }
            if (this.tbShared.Text != String.Empty && chlbHost.CheckedItems.Count > 1 && ((int)e.NewValue == (int)CheckState.Unchecked)) {
                this.btnDone.Enabled = true;
                return;
            }
            if (this.tbShared.Text != String.Empty && chlbHost.CheckedItems.Count > 1 && e.NewValue == CheckState.Checked) {
                this.btnDone.Enabled = true;
            }
        }

        /// <summary>
        /// Done needs both a non-empty path and at least one checked user.
        /// </summary>
        private void EnableDoneButton() {
            if (this.tbShared.Text == String.Empty || (chlbHost.CheckedItems.Count == 0)) {
                this.btnDone.Enabled = false;
            } else {
                this.btnDone.Enabled = true;
            }
        }

        /// <summary>
        /// Returns true if a system share already exists for this exact path, in which case name
        /// becomes that share's name. Otherwise it returns whether CreateShareFolder succeeded.
        /// </summary>
        private bool VerifySelectedShare(string pathtofolder, ref string name) {
            if (!this.VerifyExistenceOfShare(pathtofolder, ref name)) {
                if (!this.CreateShareFolder(this, pathtofolder, ref name)) {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Paths are compared as plain strings, so differences in case or a trailing separator do
        /// not count as a match.
        /// </summary>
        private bool VerifyExistenceOfShare(string pathtofolder, ref string name) {
            foreach (DictionaryEntry de in NetApi32Helper.GetShareFolderList(null)) {
                if (pathtofolder == ((RallaLix.Model.utils.SHARE_INFO_2)de.Value).shi2_path) {
                    name = ((RallaLix.Model.utils.SHARE_INFO_2)de.Value).shi2_netname;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns true only when AddShareFolder reports NERR_Success. On a duplicate name or the
        /// ERROR_PASSWORD_TOO_SHORT code it asks whether to rename; accepting and confirming a new
        /// name retries recursively, which repeats until success, refusal or another error.
        /// </summary>
        private bool CreateShareFolder(Form owner, string pathtofolder, ref string name) {
            SafetyWindowShower<MessageForm> shower = new SafetyWindowShower<MessageForm>();
            Leaf.Security.NetError res = NetApi32Helper.AddShareFolder(null, pathtofolder, name, this.description, false, this.selectNetwork.NetID);
            
            if (Leaf.Security.NetError.ERROR_DUP_NAME == res || Leaf.Security.NetError.ERROR_PASSWORD_TOO_SHORT == res) {
                
                string message = String.Empty;
                if (Leaf.Security.NetError.ERROR_DUP_NAME == res) {
                    message = NorvaLor.Properties.Settings.Default.SHARE_NAME_ALREADY_PRESENT;
                } else if (Leaf.Security.NetError.ERROR_PASSWORD_TOO_SHORT == res) {
                    message = NorvaLor.Properties.Settings.Default.SHARE_NAME_EQUAL_PREDEFINED;
                }

                SafetyWindowShower<QuestionForm> qshower = new SafetyWindowShower<QuestionForm>();
                if (qshower.Show(owner, TypeIcon.QUESTIONMARK, NorvaLor.Properties.Settings.Default.DEFAULT_CAPTION, message).DialogResult == DialogResult.Yes) {
                    // Cleared before NewNameForm assigns it through its out parameter.
                    name = String.Empty;
                    DialogResult result = NewNameForm.Show(owner, out name);
                    if (result == DialogResult.Yes) {
                        if (this.CreateShareFolder(owner, pathtofolder, ref name)) {
                            return true;
                        } else {
                            return false;
                        }
                    }
                }
                    
                return false;
                
  
            } else if (Leaf.Security.NetError.NERR_Success != res) {
                // Access-denied and already-shared errors show a specific message and then the
                // general ERR_ADD_SHARE1 message, so the user sees two dialogs in those cases.
                if (Leaf.Security.NetError.ERROR_ACCESS_DENIED == res) {
                    shower.Show(owner, TypeIcon.STOP, NorvaLor.Properties.Settings.Default.DEFAULT_CAPTION, String.Format(NorvaLor.Properties.Settings.Default.ERR_ADD_SHARE2, pathtofolder));
                } else if (Leaf.Security.NetError.ERROR_ALREADY_SHARED == res) {
                    shower.Show(owner, TypeIcon.STOP, NorvaLor.Properties.Settings.Default.DEFAULT_CAPTION, String.Format(NorvaLor.Properties.Settings.Default.ERR_ADD_SHARE3, pathtofolder));
                }
                shower.Show(owner, TypeIcon.STOP, NorvaLor.Properties.Settings.Default.DEFAULT_CAPTION, String.Format(NorvaLor.Properties.Settings.Default.ERR_ADD_SHARE1, pathtofolder));
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns the last path segment. For example, "C:\Data\Docs" or "/data/Docs" gives "Docs". A
        /// drive root such as "C:\" has length 3 and becomes "C". A path with no separator
        /// past its first character is returned whole.
        /// </summary>
        private string GetNameFolder(string path) {
            int indx = -1;

            if (path.Length == 3) {
                path = path.Replace(":\\", "");
            }

            // The scan stops at index 1, so a separator at index 0 is never found.
            for (int i = path.Length - 1; i > 0; i--) {
                indx = path.IndexOfAny(new char[] { '\\', '/' }, i, 1);
                if (indx != -1) {
                    break;
                }
            }

            // When no separator is found, indx stays -1 and the whole path is returned. A trailing
            // separator gives an empty name: for "C:\Data\", the separator at index 7 is found
            // first and Substring(8) is "".
            return path.Substring(indx + 1);
        }

        /// <summary>
        /// In edit mode, rows come from the network's share whose path equals the text. A contact
        /// is checked when the share's access list contains its user ID, and the write box takes
        /// the share's Access flag.
        /// </summary>
        private void LoadList() {
            chlbHost.Items.Clear();

            if (IsEdit) {
                ShareCollection shareCol = SCManager.ShareManager.GetShares(this.selectNetwork.NetID);

                if (shareCol.Count > 0) {
                    foreach (MivoRia.p2p.Share.Share share in shareCol) {
                        if (share.Path == this.tbShared.Text) {
                            this.chbReadWrite.Checked = share.Access;
                            foreach (IContact con in this.selectNetwork.Contacts) {
                                // Skips the DEFAULTID.DefMember entry, contacts with status 0 and
                                // invitations this user sent that are still pending.
                                if (con.UserID != DEFAULTID.DefMember && (con.Status != 0) && (con.InviteStatus != (int)InviteStatus.INVITE_BYME_PENDING)) {

                                    string[] subItems = new string[] {String.Empty, 
                                                                         String.Format("{0} {1}", con.FirstName, con.LastName), 
                                                                         con.UserID, con.Email};
                                    ListViewItem item = new ListViewItem(subItems);

                                    if (!share.Alist.Contains(con.UserID)) {
                                        item.Checked = false;
                                    } else {
                                        item.Checked = true;
                                    }
                                    this.chlbHost.Items.AddRange(new ListViewItem[] { item });
                                }
                            }
                        }
                    }
                }

                // If no share matched or no contact qualified, falls back to unchecked rows, which
                // also clears the write box.
                if (this.chlbHost.Items.Count == 0) {
                    this.GetDefNetworks();
                }
            } else {
                this.GetDefNetworks();
            }
        }

        /// <summary>
        /// Add-mode list: every qualifying contact becomes an unchecked row of blank, full name,
        /// user ID and email, and write access is reset to off.
        /// </summary>
        private void GetDefNetworks() {

            foreach (IContact con in this.selectNetwork.Contacts) {
                if (con.UserID != DEFAULTID.DefMember && (con.Status != 0) && (con.InviteStatus != (int)InviteStatus.INVITE_BYME_PENDING)) {

                    string[] subItems = new string[] {String.Empty, 
                                                                 String.Format("{0} {1}", con.FirstName, con.LastName), 
                                                                 con.UserID, con.Email};
                    ListViewItem item = new ListViewItem(subItems);

                    item.Checked = false;

                    this.chlbHost.Items.AddRange(new ListViewItem[] { item });
                }
            }

            this.chbReadWrite.Checked = false;
        }
        #endregion
        #endregion
        #endregion
    }

}
