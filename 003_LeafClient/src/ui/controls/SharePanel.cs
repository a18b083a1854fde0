/*
 * Shows, for the network picked in a drop-down, which share types have permissions, and lets the
 * user open each type's permission dialog. Each visibility change rebuilds the drop-down from the
 * owning MainPanel's Networks. The selection handler then calls UpdateView, which sets the
 * read-only Activate check boxes from the network's ShareTypes and calls VerifyShareType to enable
 * or disable the Permissions buttons. All buttons share one click handler that maps the button
 * name to a TypeOfShare and passes the selected network to the matching SCManager dialog.
 */
#region using

using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

using Leaf.Components.Controls;
using LeafShareContainer;
using RallaLix.Model.utils.UI;
using RallaLix.Model;
#endregion

namespace LeafClient.ui.controls
{
    public class SharePanel : Panel
    {
        #region Controls

        private GroupBox        grpNetwork;

        private Button          btnFiles;
        private Button          btnWMedia;
        private Button          btnGame;
        private Button          btnVNC;

        private CheckBox        chGame;
        private CheckBox        chWMedia;
        private CheckBox        chbFiles;
        private CheckBox        chVNC;

        private Label           lbWMedia;
        private Label           lbGame;
        private Label           lbFiles;
        private Label           lbVNC;

        private PictureBox      pctFiles;
        private PictureBox      pctWMedia;
        private PictureBox      pctGame;
        private PictureBox      pctVNC;

        private ComboBox        cmbNetwork;
        private acclExplorerBar barCollection;

        #endregion

        #region variables

        /// <summary>
        /// Set only by the MainPanel constructor; the visibility, selection and click handlers all
        /// read Owner.Networks, so it must be set before the panel is shown.
        /// </summary>
        private MainPanel       Owner;
	   private System.ComponentModel.Container components;

        #endregion

        #region constructor

        public SharePanel()
        {
            InitializeComponent();
            // Must follow InitializeComponent, which creates the picture boxes this fills.
            LoadResources();
        }

        public SharePanel(MainPanel mainPanel) : this()
        {
            Owner = mainPanel;
        }

        #endregion

        #region event handler

        protected override void Dispose(bool disposing)
	   {
		   if (disposing && components != null)
		   {
			   components.Dispose();
		   }
		   base.Dispose(disposing);
	   }

        /// <summary>
        /// The explorer bar fills the panel and holds the drop-down and the group box; inside the
        /// group, four rows 50 pixels apart (y 30, 80, 130, 180) each hold an icon, label,
        /// Permissions button and Activate check box, with the remote desktop row hidden. AutoCheck
        /// is off on every check box, so clicks never toggle them; only UpdateView sets them.
        /// </summary>
        private void InitializeComponent()
		{
           
            this.barCollection = new Leaf.Components.Controls.acclExplorerBar();
            this.grpNetwork = new System.Windows.Forms.GroupBox();
            this.cmbNetwork = new System.Windows.Forms.ComboBox();
            this.btnFiles = new System.Windows.Forms.Button();
            this.chbFiles = new System.Windows.Forms.CheckBox();
            this.pctFiles = new System.Windows.Forms.PictureBox();
            this.lbFiles = new System.Windows.Forms.Label();
            this.lbGame = new System.Windows.Forms.Label();
            this.pctGame = new System.Windows.Forms.PictureBox();
            this.chGame = new System.Windows.Forms.CheckBox();
            this.btnGame = new System.Windows.Forms.Button();
            this.btnWMedia = new System.Windows.Forms.Button();
            this.chWMedia = new System.Windows.Forms.CheckBox();
            this.lbWMedia = new System.Windows.Forms.Label();
            this.pctWMedia = new System.Windows.Forms.PictureBox();
            this.btnVNC = new System.Windows.Forms.Button();
            this.chVNC = new System.Windows.Forms.CheckBox();
            this.lbVNC = new System.Windows.Forms.Label();
            this.pctVNC = new System.Windows.Forms.PictureBox();
            this.grpNetwork.SuspendLayout();
            this.SuspendLayout();
            // 
            // barCollection
            // 
            this.barCollection.AnimateStateChanges = true;
            this.barCollection.Dock = System.Windows.Forms.DockStyle.Fill;
            this.barCollection.DrawingStyle = Leaf.Components.Controls.ExplorerBarDrawingStyle.Office2;
            this.barCollection.ImageList = null;
            this.barCollection.Location = new System.Drawing.Point(0, 0);
            this.barCollection.Mode = Leaf.Components.Controls.ExplorerBarMode.Expanded;
            this.barCollection.Name = "barCollection";
            this.barCollection.Redraw = true;
            this.barCollection.ShowFocusRect = true;
            this.barCollection.Size = new System.Drawing.Size(284, 360);
            this.barCollection.TabIndex = 0;
            this.barCollection.TitleImageList = null;
            this.barCollection.ToolTip = null;
            this.barCollection.BackColorEnd = System.Drawing.SystemColors.ControlLight;
            this.barCollection.BackColorStart = System.Drawing.SystemColors.Control;
            this.barCollection.Controls.Add(this.cmbNetwork);
            this.barCollection.Controls.Add(this.grpNetwork);
            // 
            // grpNetwork
            // 
            this.grpNetwork.Controls.Add(this.pctFiles);
            this.grpNetwork.Controls.Add(this.pctGame);
            this.grpNetwork.Controls.Add(this.pctWMedia);
            this.grpNetwork.Controls.Add(this.pctVNC);
            this.grpNetwork.Controls.Add(this.lbFiles);
            this.grpNetwork.Controls.Add(this.lbGame);
            this.grpNetwork.Controls.Add(this.lbWMedia);
            this.grpNetwork.Controls.Add(this.lbVNC);
            this.grpNetwork.Controls.Add(this.btnFiles);
            this.grpNetwork.Controls.Add(this.btnGame);
            this.grpNetwork.Controls.Add(this.btnWMedia);
            this.grpNetwork.Controls.Add(this.btnVNC);
            this.grpNetwork.BackColor = System.Drawing.SystemColors.Control;
            this.grpNetwork.ForeColor = System.Drawing.SystemColors.ControlText;
            this.grpNetwork.FlatStyle = FlatStyle.System;
            this.grpNetwork.Location = new System.Drawing.Point(15, 10);
            this.grpNetwork.Name = "grpNetwork";
            this.grpNetwork.Size = new System.Drawing.Size(255, 220);
            this.grpNetwork.TabIndex = 2;
            this.grpNetwork.TabStop = false;
            this.grpNetwork.Text = "Select Network :  ";
            this.grpNetwork.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

            // 
            // cmbNetwork
            // 
            this.cmbNetwork.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbNetwork.Location = new System.Drawing.Point(107, 8);
            this.cmbNetwork.Name = "cmbNetwork";
            this.cmbNetwork.Size = new System.Drawing.Size(180, 21);
            this.cmbNetwork.TabIndex = 5;
            this.cmbNetwork.SelectedValueChanged += new System.EventHandler(this.cmbNetwork_SelectedValueChanged);
            
            // 
            // btnFiles
            // 
            this.btnFiles.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnFiles.Location = new System.Drawing.Point(195, 35);
            this.btnFiles.Name = "btnFiles";
            this.btnFiles.Size = new System.Drawing.Size(70, 20);
            this.btnFiles.TabIndex = 7;
            this.btnFiles.Text = "Permissions";
            this.btnFiles.Click += new System.EventHandler(this.btn_Click);
            // 
            // btnGame
            // 
            this.btnGame.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnGame.Location = new System.Drawing.Point(195, 85);
            this.btnGame.Name = "btnGame";
            this.btnGame.Size = new System.Drawing.Size(70, 20);
            this.btnGame.TabIndex = 11;
            this.btnGame.Text = "Permissions";
            this.btnGame.Click += new System.EventHandler(this.btn_Click);
            // 
            // btnWMedia
            // 
            this.btnWMedia.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnWMedia.Location = new System.Drawing.Point(195, 135);
            this.btnWMedia.Name = "btnWMedia";
            this.btnWMedia.Size = new System.Drawing.Size(70, 20);
            this.btnWMedia.TabIndex = 15;
            this.btnWMedia.Text = "Permissions";
            this.btnWMedia.Click += new System.EventHandler(this.btn_Click);
            //
            // btnVNC
            //
            this.btnVNC.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnVNC.Location = new System.Drawing.Point(195, 185);
            this.btnVNC.Name = "btnVNC";
            this.btnVNC.Size = new System.Drawing.Size(70, 20);
            this.btnVNC.TabIndex = 19;
            this.btnVNC.Text = "Permissions";
            this.btnVNC.Visible = false;
            this.btnVNC.Click += new System.EventHandler(this.btn_Click);
            // 
            // pctFiles
            // 
            this.pctFiles.BackColor = System.Drawing.Color.Transparent;
            this.pctFiles.Location = new System.Drawing.Point(15, 30);
            this.pctFiles.Name = "pctFiles";
            this.pctFiles.Size = new System.Drawing.Size(32, 32);
            this.pctFiles.TabIndex = 5;
            this.pctFiles.TabStop = false;
            this.pctFiles.SizeMode = PictureBoxSizeMode.StretchImage;
            //
            // pctGame
            //
            this.pctGame.BackColor = System.Drawing.Color.Transparent;
            this.pctGame.Location = new System.Drawing.Point(15, 80);
            this.pctGame.Name = "pctGame";
            this.pctGame.Size = new System.Drawing.Size(32, 32);
            this.pctGame.TabIndex = 9;
            this.pctGame.TabStop = false;
            this.pctGame.SizeMode = PictureBoxSizeMode.StretchImage;
            // 
            // pctWMedia
            // 
            this.pctWMedia.BackColor = System.Drawing.Color.Transparent;
            this.pctWMedia.Location = new System.Drawing.Point(15, 130);
            this.pctWMedia.Name = "ptcWMedia";
            this.pctWMedia.Size = new System.Drawing.Size(32, 32);
            this.pctWMedia.TabIndex = 13;
            this.pctWMedia.TabStop = false;
            this.pctWMedia.SizeMode = PictureBoxSizeMode.StretchImage;
            // 
            // pctVNC
            // 
            this.pctVNC.BackColor = System.Drawing.Color.Transparent;
            this.pctVNC.Location = new System.Drawing.Point(15, 180);
            this.pctVNC.Name = "pctVNC";
            this.pctVNC.Size = new System.Drawing.Size(32, 32);
            this.pctVNC.TabIndex = 17;
            this.pctVNC.TabStop = false;
            this.pctVNC.Visible = false;
            this.pctVNC.SizeMode = PictureBoxSizeMode.StretchImage;
            // 
            // chbFiles
            // 
            this.chbFiles.BackColor = System.Drawing.SystemColors.Control;
            this.chbFiles.Location = new System.Drawing.Point(215, 38);
            this.chbFiles.ForeColor = System.Drawing.SystemColors.WindowText;
            this.chbFiles.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.chbFiles.Name = "chbFiles";
            this.chbFiles.Size = new System.Drawing.Size(62, 16);
            this.chbFiles.TabIndex = 6;
            this.chbFiles.Text = "Activate";
            this.chbFiles.AutoCheck = false;
            // 
            // chGame
            // 
            this.chGame.BackColor = System.Drawing.SystemColors.Control;
            this.chGame.Location = new System.Drawing.Point(215, 88);
            this.chGame.ForeColor = System.Drawing.SystemColors.WindowText;
            this.chGame.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.chGame.Name = "chGame";
            this.chGame.Size = new System.Drawing.Size(62, 16);
            this.chGame.TabIndex = 10;
            this.chGame.Text = "Activate";
            this.chGame.AutoCheck = false;
            // 
            // chWMedia
            // 
            this.chWMedia.AutoCheck = false;
            this.chWMedia.BackColor = System.Drawing.SystemColors.Control;
            this.chWMedia.ForeColor = System.Drawing.SystemColors.WindowText;
            this.chWMedia.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.chWMedia.Location = new System.Drawing.Point(215, 138);
            this.chWMedia.Name = "chWMedia";
            this.chWMedia.Size = new System.Drawing.Size(62, 16);
            this.chWMedia.TabIndex = 14;
            this.chWMedia.Text = "Activate";
            //
            // chVNC
            //
            this.chVNC.AutoCheck = false;
            this.chVNC.BackColor = System.Drawing.SystemColors.Control;
            this.chVNC.ForeColor = System.Drawing.SystemColors.WindowText;
            this.chVNC.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.chVNC.Location = new System.Drawing.Point(215, 188);
            this.chVNC.Name = "chWMedia";
            this.chVNC.Size = new System.Drawing.Size(62, 16);
            this.chVNC.TabIndex = 18;
            this.chVNC.Visible = false;
            this.chVNC.Text = "Activate";
            // 
            // lbFiles
            // 
            this.lbFiles.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
            this.lbFiles.BackColor = System.Drawing.Color.Transparent;
            this.lbFiles.ForeColor = System.Drawing.SystemColors.WindowText;
            this.lbFiles.Location = new System.Drawing.Point(55, 38);
            this.lbFiles.Name = "lbFiles";
            this.lbFiles.Size = new System.Drawing.Size(56, 15);
            this.lbFiles.TabIndex = 4;
            this.lbFiles.Text = "Files";
            this.lbFiles.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lbGame
            // 
            this.lbGame.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
            this.lbGame.BackColor = System.Drawing.Color.Transparent;
            this.lbGame.ForeColor = System.Drawing.SystemColors.WindowText;
            this.lbGame.Location = new System.Drawing.Point(55, 88);
            this.lbGame.Name = "lbGame";
            this.lbGame.Size = new System.Drawing.Size(72, 15);
            this.lbGame.TabIndex = 8;
            this.lbGame.Text = "Game server";
            this.lbGame.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lbWMedia
            // 
            this.lbWMedia.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
            this.lbWMedia.BackColor = System.Drawing.Color.Transparent;
            this.lbWMedia.ForeColor = System.Drawing.SystemColors.WindowText;
            this.lbWMedia.Location = new System.Drawing.Point(55, 138);
            this.lbWMedia.Name = "lbWMedia";
            this.lbWMedia.Size = new System.Drawing.Size(85, 15);
            this.lbWMedia.TabIndex = 12;
            this.lbWMedia.Text = "Private Network";
            this.lbWMedia.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            //
            // lbVNC
            //
            this.lbVNC.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
            this.lbVNC.BackColor = System.Drawing.Color.Transparent;
            this.lbVNC.ForeColor = System.Drawing.SystemColors.WindowText;
            this.lbVNC.Location = new System.Drawing.Point(55, 188);
            this.lbVNC.Name = "lbVNC";
            this.lbVNC.Size = new System.Drawing.Size(85, 15);
            this.lbVNC.TabIndex = 16;
            this.lbVNC.Text = "Remote Desktop";
            this.lbVNC.Visible = false;
            this.lbVNC.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // SharePanel
            // 
            this.Controls.Add(this.barCollection);
            this.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Location = new System.Drawing.Point(0, 0);
            this.Name = "SharePanel";
            this.Size = new System.Drawing.Size(344, 459);
            this.TabIndex = 0;
            this.VisibleChanged += new System.EventHandler(this.SharePanel_VisibleChanged);
            this.ResumeLayout(false);
            this.grpNetwork.ResumeLayout(false);
            this.ResumeLayout(false);

		}
	

        /// <summary>
        /// Also raised when UpdateComboBox binds the data source; a missing or empty selection is
        /// ignored and the view keeps its last state.
        /// </summary>
        private void cmbNetwork_SelectedValueChanged(object sender, EventArgs e)
        {
            if (cmbNetwork.SelectedItem != null && !cmbNetwork.SelectedItem.Equals(String.Empty))
            {
                UpdateView(cmbNetwork.SelectedValue);
            }
        }

        /// <summary>
        /// The button's Name, not the sender reference, picks the share type.
        /// </summary>
        private void btn_Click(object sender, EventArgs e)
        {            
            Button btn = (Button)sender;
            
            // Stays at the enum's zero value if no name matches.
            TypeOfShare share = new TypeOfShare();
            if (btn.Name.Equals("btnGame"))     share = TypeOfShare.GAMING;
            if (btn.Name.Equals("btnWMedia"))   share = TypeOfShare.VPN;
            if (btn.Name.Equals("btnFiles"))    share = TypeOfShare.FILEMGMT;
            if (btn.Name.Equals("btnVNC"))      share = TypeOfShare.VNC;

            // Nothing opens when no network is selected or its id is not in Owner.Networks.
            if (cmbNetwork.SelectedValue == null)   return;
            int indx = Owner.Networks.IndexOf(cmbNetwork.SelectedValue.ToString());	// Returns -1 if networkId not found

            if (indx != -1)
            {
                INetwork net = (INetwork)Owner.Networks[indx];

                if (share == TypeOfShare.FILEMGMT)
                {
                    SCManager.FShareListDlg(Owner.Owner, ref net, Owner.Networks);
                }

                if (share == TypeOfShare.GAMING)
                {
                    SCManager.XBoxDlg(Owner.Owner, net);
                }

                if (share == TypeOfShare.VPN)
                {
                    SCManager.VPNDlg(Owner.Owner, net);
                }

                if (share == TypeOfShare.VNC)
                {
                    SCManager.VNCDlg(Owner.Owner, net);
                }
            }
        }

        /// <summary>
        /// When the rebuilt list is empty, SelectedItem is null, and UpdateView(null) clears every
        /// check box and disables every button; otherwise the refresh is left to the selection
        /// handler.
        /// </summary>
        private void SharePanel_VisibleChanged(object sender, EventArgs e)
        {
            UpdateComboBox();
            if (cmbNetwork.SelectedItem == null)
            {
                UpdateView(cmbNetwork.SelectedValue);
            } 
        }

        /// <summary>
        /// Starts from the global SCManager checks, with IsRDCEnabled for remote desktop. Gaming is
        /// then turned off unless the configured user name owns the network, and all four are
        /// turned off when VerifyContactOfNetwork rejects it. A null id disables everything; an id
        /// with no matching network leaves the buttons unchanged.
        /// </summary>
        private void VerifyShareType(object netId)
        {
            if (netId == null)
            {
                EnablePanel(false, false, false, false);
                return;
            }
            if (netId != null && netId is string)
            {
                bool FIsEnabled     = SCManager.VerifyShareType((int)TypeOfShare.FILEMGMT);
                bool GIsEnabled     = SCManager.VerifyShareType((int)TypeOfShare.GAMING);
                bool VpnIsEnabled   = SCManager.VerifyShareType((int)TypeOfShare.VPN);
                bool VncIsEnabled   = IsRDCEnabled();
                
                INetwork net        = (INetwork)Owner.Networks.GetObjectById((string)netId);
                if (net != null)
                {
                    if (net.NetworkOwner != Utils.Utils.LeafConfiguration.Instance.UserSettings.Name)
                    {
                        GIsEnabled = false;
                    }

                    if (VerifyContactOfNetwork(net))
                    {
                        EnablePanel(FIsEnabled, GIsEnabled, VpnIsEnabled, VncIsEnabled);
                    }
                    else
                    {
                        EnablePanel(false, false, false, false);
                    }
                }
            }
        }

        /// <summary>
        /// False if any contact has the default member id, or if every contact has Status 0 or an
        /// OFFLINE invite status; e.g. 3 contacts with 3 offline give len 3 == Count 3, so false.
        /// No contacts gives 0 == 0, also false.
        /// </summary>
        private bool VerifyContactOfNetwork(INetwork network)
        {
            int len = 0;
            foreach (IContact c in network.Contacts)
            {
                if (c.UserID == ObdaRa.Utils.DEFAULTID.DefMember)
                {
                    return false;
                }
                if (c.Status == 0 || c.InviteStatus == (int)StateMember.OFFLINE)
                {
                    ++len;
                }
            }
            if (len == network.Contacts.Count)
            {
                return false;
            }
            return true;
        }

        private void EnablePanel(bool enableFP, bool enableGP, bool enableWMP, bool enableVNC)
        {
            this.btnFiles.Enabled = enableFP;
            this.btnGame.Enabled = enableGP;
            this.btnWMedia.Enabled = enableWMP;
            this.btnVNC.Enabled = enableVNC;
        }

        /// <summary>
        /// All boxes are cleared first so a missing share type shows unchecked; if a type appears
        /// twice in ShareTypes, the later entry wins.
        /// </summary>
        private void UpdateView(object netID)
        {
            this.chbFiles.Checked = false;
            this.chGame.Checked = false;
            this.chWMedia.Checked = false;
            this.chVNC.Checked = false;

            VerifyShareType(netID);

            foreach (INetwork network in Owner.Networks)
            {
                if (network.NetID.Equals(netID))
                {
                    foreach (ShareType share in network.ShareTypes)
                    {

                        if (share.TypeOfShare == TypeOfShare.FILEMGMT)
                        {
                            this.chbFiles.Checked = share.IsPermissions;
                        }
                        if (share.TypeOfShare == TypeOfShare.GAMING)
                        {
                            this.chGame.Checked = share.IsPermissions;
                        }
                        if (share.TypeOfShare == TypeOfShare.VPN)
                        {
                            this.chWMedia.Checked = share.IsPermissions;
                        }
                        if (share.TypeOfShare == TypeOfShare.VNC)
                        {
                            this.chVNC.Checked = share.IsPermissions;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Each item shows FullNetworkName and carries NetID, so SelectedValue is the network id
        /// the other methods look up.
        /// </summary>
        private void UpdateComboBox()
        {
            ArrayList list = new ArrayList();

            foreach (INetwork network in Owner.Networks)
            {
                list.Add(new ComboBoxMember(network.FullNetworkName, network.NetID));
            }
            if (list.Count > 0)
            {
                // The members first: the selection the data source makes then has its value.
                this.cmbNetwork.DisplayMember = "Name";
                this.cmbNetwork.ValueMember = "Value";
                this.cmbNetwork.DataSource = list;
            }
            if (list.Count == 0)
            {
                // With no networks the data source is dropped before the member names are emptied.
                this.cmbNetwork.DataSource = null;
                this.cmbNetwork.DisplayMember = String.Empty;
                this.cmbNetwork.ValueMember = String.Empty;
            }            
        }

        private void LoadResources()
        {
            pctFiles.Image = NorvaLor.Resources.Share_Panel_PBox_FolderYellow;
            pctGame.Image = NorvaLor.Resources.Share_Panel_PBox_x_box;
            pctWMedia.Image = NorvaLor.Resources.Share_Panel_PBox_vpn;
            pctVNC.Image = NorvaLor.Resources.Share_Panel_PBox_RDC;
        }

        /// <summary>
        /// Turns on double buffering, full painting in WM_PAINT, resize redraw and standard click
        /// handling, inside a layout suspend.
        /// </summary>
        private void Initialize()
        {
            this.SuspendLayout();
            this.SetStyle(ControlStyles.StandardClick | ControlStyles.StandardDoubleClick | ControlStyles.UserMouse | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Requires both SCManager's VNC check and a non-free configuration; either failing gives
        /// false.
        /// </summary>
        private bool IsRDCEnabled()
        {
            if (SCManager.VerifyShareType((int)TypeOfShare.VNC) && !Utils.Utils.LeafConfiguration.Instance.IsFreeVersion())
            {
                return true;
            }
            return false;
        }
        #endregion
    }
}
