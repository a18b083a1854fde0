using System;
using System.Collections;
using System.Windows.Forms;

using RallaLix.Model;
using RallaLix.Model.Collection;
using RallaLix.Model.utils.UI;

namespace LeafShareContainer.ui {
    /// <summary>
    /// The folder shares of the selected network: Add and Edit open FShareEditor, Remove stops
    /// sharing the folder with the network (its members' file rules are closed and the network is
    /// told).
    /// </summary>
    public class FShareList : BaseShareEditorForm {
        #region Fields
        private System.Windows.Forms.ListView lvShares;
        private System.Windows.Forms.ColumnHeader clmnName;
        private System.Windows.Forms.ColumnHeader clmnPath;
        private System.Windows.Forms.ColumnHeader clmnAccess;
        private System.Windows.Forms.Button btnAdd;
        private System.Windows.Forms.Button btnEdit;
        private System.Windows.Forms.Button btnRemove;
        private System.Windows.Forms.Button btnClose;
        private ReadOnlyNetworkCollection networks = null;

        private DialogResultExt<object> dResult = null;
        #endregion
        #region Constructor
        public FShareList() {
            InitializeComponent();
            dResult = new DialogResultExt<object>();
        }
        #endregion
        #region IDialogResultExt Members
        /// <summary>
        /// The INetwork among the arguments is the network listed; a ReadOnlyNetworkCollection is
        /// handed on to the editor.
        /// </summary>
        public override IDialogResultExt Show(IWin32Window oWner, TypeIcon iCon, params Object[] data) {
            foreach (Object o in data) {
                if (o is INetwork) {
                    this.selectNetwork = (INetwork)o;
                } else if (o is ReadOnlyNetworkCollection) {
                    this.networks = (ReadOnlyNetworkCollection)o;
                }
            }
            dResult.DialogResult = this.ShowDialog(oWner);
            return dResult;
        }
        #endregion
        #region Component Designer generated code
        private void InitializeComponent() {
            this.lvShares = new System.Windows.Forms.ListView();
            this.clmnName = new System.Windows.Forms.ColumnHeader();
            this.clmnPath = new System.Windows.Forms.ColumnHeader();
            this.clmnAccess = new System.Windows.Forms.ColumnHeader();
            this.btnAdd = new System.Windows.Forms.Button();
            this.btnEdit = new System.Windows.Forms.Button();
            this.btnRemove = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lvShares
            // 
            this.lvShares.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
                                                                                        this.clmnName,
                                                                                        this.clmnPath,
                                                                                        this.clmnAccess});
            this.lvShares.FullRowSelect = true;
            this.lvShares.HideSelection = false;
            this.lvShares.Location = new System.Drawing.Point(16, 12);
            this.lvShares.MultiSelect = false;
            this.lvShares.Name = "lvShares";
            this.lvShares.Size = new System.Drawing.Size(344, 165);
            this.lvShares.TabIndex = 0;
            this.lvShares.View = System.Windows.Forms.View.Details;
            this.clmnName.Text = "Share";
            this.clmnName.Width = 90;
            this.clmnPath.Text = "Folder";
            this.clmnPath.Width = 190;
            this.clmnAccess.Text = "Write";
            this.clmnAccess.Width = 60;
            // 
            // btnAdd
            // 
            this.btnAdd.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnAdd.Location = new System.Drawing.Point(16, 185);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(62, 23);
            this.btnAdd.TabIndex = 1;
            this.btnAdd.Text = "Add";
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // btnEdit
            // 
            this.btnEdit.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnEdit.Location = new System.Drawing.Point(84, 185);
            this.btnEdit.Name = "btnEdit";
            this.btnEdit.Size = new System.Drawing.Size(62, 23);
            this.btnEdit.TabIndex = 2;
            this.btnEdit.Text = "Edit";
            this.btnEdit.Click += new System.EventHandler(this.btnEdit_Click);
            // 
            // btnRemove
            // 
            this.btnRemove.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnRemove.Location = new System.Drawing.Point(152, 185);
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.Size = new System.Drawing.Size(62, 23);
            this.btnRemove.TabIndex = 3;
            this.btnRemove.Text = "Remove";
            this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
            // 
            // btnClose
            // 
            this.btnClose.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnClose.Location = new System.Drawing.Point(297, 185);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(62, 23);
            this.btnClose.TabIndex = 4;
            this.btnClose.Text = "Close";
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // FShareList
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(376, 219);
            this.ControlBox = false;
            this.Controls.Add(this.lvShares);
            this.Controls.Add(this.btnAdd);
            this.Controls.Add(this.btnEdit);
            this.Controls.Add(this.btnRemove);
            this.Controls.Add(this.btnClose);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.KeyPreview = true;
            this.Name = "FShareList";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Load += new System.EventHandler(this.FShareList_Load);
            this.ResumeLayout(false);
        }
        #endregion
        #region Handlers
        private void FShareList_Load(object sender, EventArgs e) {
            this.OnLoad();
            this.Text = String.Format("Folder Shares of {0} network", this.selectNetwork.FullNetworkName);
            this.LoadList();
        }

        private void btnAdd_Click(object sender, System.EventArgs e) {
            new SafetyWindowShower<FShareEditor>().Show(this, TypeIcon.folder, this.selectNetwork, this.networks);
            this.LoadList();
        }

        private void btnEdit_Click(object sender, System.EventArgs e) {
            if (lvShares.SelectedItems.Count == 0) {
                return;
            }
            MivoRia.p2p.Share.Share share = (MivoRia.p2p.Share.Share)lvShares.SelectedItems[0].Tag;
            new SafetyWindowShower<FShareEditor>().Show(this, TypeIcon.folder, share.Path, this.selectNetwork, this.networks);
            this.LoadList();
        }

        private void btnRemove_Click(object sender, System.EventArgs e) {
            if (lvShares.SelectedItems.Count == 0) {
                return;
            }
            MivoRia.p2p.Share.Share share = (MivoRia.p2p.Share.Share)lvShares.SelectedItems[0].Tag;
            foreach (string user in new ArrayList(share.Alist.Accesses)) {
                SCManager.SetFileRule(user, this.selectNetwork.NetID, false, true);
            }
            SCManager.ShareManager.RemoveShare(share);
            this.SendNotify(this.selectNetwork.Contacts);
            this.LoadList();
        }
        #endregion
        #region Helpers
        private void LoadList() {
            lvShares.Items.Clear();
            foreach (MivoRia.p2p.Share.Share share in SCManager.ShareManager.GetShares(this.selectNetwork.NetID, ShareBase.FILE_SHARE)) {
                ListViewItem item = new ListViewItem(new string[] { share.Name, share.Path, share.Access ? "Yes" : "No" });
                item.Tag = share;
                lvShares.Items.Add(item);
            }
        }
        #endregion
    }
}
