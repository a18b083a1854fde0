using System;
using System.Windows.Forms;

using RallaLix.Model;
using RallaLix.Model.Collection;
using RallaLix.Model.utils.UI;

namespace LeafShareContainer.ui {
    /// <summary>
    /// Sharing a folder chosen outside the program (the Explorer's share command): the folder
    /// comes with the networks but no network, so the user picks one here and FShareEditor shares
    /// the folder with it.
    /// </summary>
    public class RemoteSharing : BaseShareEditorForm {
        #region Fields
        private System.Windows.Forms.Label lblSelectNetwork;
        private System.Windows.Forms.ListView lvNetworks;
        private System.Windows.Forms.ColumnHeader clmnNetwork;
        private System.Windows.Forms.Button btnDone;
        private System.Windows.Forms.Button btnClose;
        private string path = String.Empty;
        private ReadOnlyNetworkCollection networks = null;

        private DialogResultExt<object> dResult = null;
        #endregion
        #region Constructor
        public RemoteSharing() {
            InitializeComponent();
            dResult = new DialogResultExt<object>();
        }
        #endregion
        #region IDialogResultExt Members
        /// <summary>
        /// A string among the arguments is the folder, a ReadOnlyNetworkCollection the networks
        /// to choose from.
        /// </summary>
        public override IDialogResultExt Show(IWin32Window oWner, TypeIcon iCon, params Object[] data) {
            foreach (Object o in data) {
                // If several arguments have the same type, the last one wins. Arguments of any
                // other type are ignored.
                if (o is String) {
                    this.path = (String)o;
                } else if (o is ReadOnlyNetworkCollection) {
                    this.networks = (ReadOnlyNetworkCollection)o;
                }
            }
            // ShowDialog blocks until the form closes, and dResult only carries its result back.
            dResult.DialogResult = this.ShowDialog(oWner);
            return dResult;
        }
        #endregion
        #region Component Designer generated code
        private void InitializeComponent() {
            this.lblSelectNetwork = new System.Windows.Forms.Label();
            this.lvNetworks = new System.Windows.Forms.ListView();
            this.clmnNetwork = new System.Windows.Forms.ColumnHeader();
            this.btnDone = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblSelectNetwork
            // 
            this.lblSelectNetwork.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblSelectNetwork.Location = new System.Drawing.Point(16, 11);
            this.lblSelectNetwork.Name = "lblSelectNetwork";
            this.lblSelectNetwork.Size = new System.Drawing.Size(344, 16);
            this.lblSelectNetwork.Text = "Please select the network:";
            // 
            // lvNetworks
            // 
            this.lvNetworks.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] { this.clmnNetwork });
            this.lvNetworks.FullRowSelect = true;
            this.lvNetworks.HideSelection = false;
            this.lvNetworks.Location = new System.Drawing.Point(16, 30);
            this.lvNetworks.MultiSelect = false;
            this.lvNetworks.Name = "lvNetworks";
            this.lvNetworks.Size = new System.Drawing.Size(344, 147);
            this.lvNetworks.TabIndex = 0;
            this.lvNetworks.View = System.Windows.Forms.View.Details;
            this.clmnNetwork.Text = "Network";
            this.clmnNetwork.Width = 320;
            // 
            // btnDone
            // 
            this.btnDone.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnDone.Location = new System.Drawing.Point(229, 185);
            this.btnDone.Name = "btnDone";
            this.btnDone.Size = new System.Drawing.Size(62, 23);
            this.btnDone.TabIndex = 1;
            this.btnDone.Text = "Share";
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
            // RemoteSharing
            // 
            this.AcceptButton = this.btnDone;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(376, 219);
            this.ControlBox = false;
            this.Controls.Add(this.lblSelectNetwork);
            this.Controls.Add(this.lvNetworks);
            this.Controls.Add(this.btnDone);
            this.Controls.Add(this.btnClose);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.KeyPreview = true;
            this.Name = "RemoteSharing";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Load += new System.EventHandler(this.RemoteSharing_Load);
            this.ResumeLayout(false);
        }
        #endregion
        #region Handlers
        private void RemoteSharing_Load(object sender, EventArgs e) {
            this.OnLoad();
            // The title shows an empty path when no string was passed to Show.
            this.Text = String.Format("Share {0}", this.path);
            foreach (INetworkBase network in this.networks) {
                // Only INetwork entries can be picked. The Tag keeps the network so that Done can
                // cast it back.
                if (network is INetwork) {
                    ListViewItem item = new ListViewItem(network.FullNetworkName);
                    item.Tag = network;
                    this.lvNetworks.Items.Add(item);
                }
            }
        }

        private void btnDone_Click(object sender, System.EventArgs e) {
            // With nothing selected, Done does nothing and the form stays open.
            if (lvNetworks.SelectedItems.Count == 0) {
                return;
            }
            this.selectNetwork = (INetwork)lvNetworks.SelectedItems[0].Tag;
            // The folder, the chosen network and the whole collection go on to FShareEditor. This
            // form closes only after that call returns.
            new SafetyWindowShower<FShareEditor>().Show(this, TypeIcon.folder, this.path, this.selectNetwork, this.networks);
            this.Close();
        }
        #endregion
    }
}
