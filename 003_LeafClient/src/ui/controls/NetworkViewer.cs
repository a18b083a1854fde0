using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;

using RallaLix.Model;
using RallaLix.Model.Collection;
using RallaLix.Model.utils;

namespace LeafClient.ui.controls
{
    /// <summary>
    /// One network in the main panel: its members (MemberNode, with their ShareNode children) in a
    /// tree.
    /// </summary>
    public class NetworkViewer : TreeView, INetwork
    {
        private MainPanel owner;
        private List<ShareType> shareTypes = new List<ShareType>();

        public NetworkViewer(MainPanel owner)
        {
            this.owner = owner;
            // The network's menu: its properties (members; the owner invites from there) and
            // whether it connects by itself at sign-in.
            MenuItem miAutoConnect = new MenuItem("&Connect automatically", new EventHandler(miAutoConnect_Click));
            ContextMenu = new ContextMenu(new MenuItem[] { new MenuItem("P&roperties...", new EventHandler(miProperties_Click)), miAutoConnect });
            ContextMenu.Popup += delegate { miAutoConnect.Checked = AutoConnect; };
        }

        private void miProperties_Click(object sender, EventArgs e)
        {
            owner.NetworkPropertiesDlg(this);
        }

        private void miAutoConnect_Click(object sender, EventArgs e)
        {
            NetworkEventArgs args = new NetworkEventArgs((int)LeafModel.p2p.LocalP2PMessages.ChangeAutoConn);
            args.hash["NetID"] = NetID;
            args.hash["Autocon"] = !AutoConnect;
            owner.MPUpdate(args);
        }

        public string NetID { get; set; }
        public string NetworkName { get; set; }
        public string NetworkOwner { get; set; }
        public bool AutoConnect { get; set; }
        public bool P2PConnected { get; set; }
        public bool IsRanAutoConn { get; set; }

        /// <summary>
        /// Each share type, with its permissions given when one of the user's shares of the type in
        /// this network is allowed for a member.
        /// </summary>
        public List<ShareType> ShareTypes
        {
            get
            {
                shareTypes.Clear();
                for (int type = TypeOfShare.File; type <= TypeOfShare.ShareCount(); type++)
                {
                    ShareType shareType = new ShareType(type);
                    foreach (IShareBase share in LeafShareContainer.SCManager.GetLocalShare(NetID, type))
                        shareType.IsPermissions |= share.Contacts.Count > 0;
                    shareTypes.Add(shareType);
                }
                return shareTypes;
            }
        }

        /// <summary>
        /// "My name" for the user's own network, else "First's name" after the owner's first name.
        /// </summary>
        public string FullNetworkName
        {
            get
            {
                if (NetworkOwner == Utils.Utils.LeafConfiguration.Instance.UserSettings.Name)
                    return string.Format("My {0}", NetworkName);
                IContactBase networkOwner = Contacts.GetObjectById(NetworkOwner);
                return string.Format("{0}'s {1}", networkOwner != null ? networkOwner.FirstName : NetworkOwner, NetworkName);
            }
        }

        /// <summary>
        /// The member nodes of the tree (the "No members" placeholder among them).
        /// </summary>
        public ContactCollection Contacts
        {
            get
            {
                ContactCollection contacts = new ContactCollection();
                foreach (TreeNode node in Nodes)
                {
                    if (node is MemberNode)
                        contacts.Add((MemberNode)node);
                }
                return contacts;
            }
        }

        private MemberNode Member(string userId)
        {
            return (MemberNode)Contacts.GetObjectById(userId);
        }

        /// <summary>
        /// A member gets the share nodes given when it comes online.
        /// </summary>
        public void ChangeStatus(string userId, int status, ICollection<IBaseNode> nodes)
        {
            MemberNode member = Member(userId);
            if (member == null)
                return;
            member.Status = status;
            if (status == (int)UserState.isConnected && member.Nodes.Count == 0)
                foreach (IBaseNode node in nodes)
                    member.Nodes.Add((TreeNode)node);
        }

        /// <summary>
        /// INITIALIZED: the member is connected at ip (its tunnel address, known only while the
        /// connection is open); any other status shows it disconnected, with no address.
        /// </summary>
        public void ChangeConnectionStatus(string userId, P2PCONN_STATUS connStatus, string ip)
        {
            MemberNode member = Member(userId);
            if (member == null)
                return;
            member.IP = ip;
            if (connStatus == P2PCONN_STATUS.INITIALIZED)
            {
                member.EnableNode();
            }
            else
            {
                member.DisableNode(connStatus);
            }
        }

        public string ToXml()
        {
            return string.Format("<Network NetId=\"{0}\" AutoConnect=\"{1}\" />", System.Security.SecurityElement.Escape(NetID), AutoConnect);
        }

        public void FromXml(string xmlText)
        {
            XmlDocument document = new XmlDocument();
            document.LoadXml(xmlText);
            AutoConnect = bool.Parse(document.DocumentElement.GetAttribute("AutoConnect"));
        }

        public void Destroy(bool removed)
        {
            Nodes.Clear();
            Dispose();
        }

        public void RefreshTreeView()
        {
            Refresh();
        }

        /// <summary>
        /// The member's file, game server and computer nodes are enabled while the member offers
        /// this user a share of that type in this network.
        /// </summary>
        public void ChangeShareState(string userId)
        {
            MemberNode member = Member(userId);
            if (member == null)
                return;
            RallaLix.Model.Collection.ShareCollection shares = LeafShareContainer.SCManager.GetRemoteShares(userId, NetID);
            member.EnableShare(Offers(shares, TypeOfShare.File), ObdaRa.Utils.DEFAULTID.File);
            member.EnableShare(Offers(shares, TypeOfShare.Game), ObdaRa.Utils.DEFAULTID.XBox, GAMETEXTSTATE.X_on);
            member.EnableShare(Offers(shares, TypeOfShare.VPN), ObdaRa.Utils.DEFAULTID.WMedia, VPNTEXTSTATE.X_on);
        }

        private static bool Offers(RallaLix.Model.Collection.ShareCollection shares, int type)
        {
            foreach (IShareBase share in shares)
                if (share.ShareType == type)
                    return true;
            return false;
        }

        /// <summary>
        /// The game server (the network owner's) took this user: the rules for the other members
        /// connected to it.
        /// </summary>
        public void ConnectedXbox(string userId)
        {
            SetXbox(userId, true);
            new XboxManager(this).EnableXboxShareForMembers(true);
        }

        /// <summary>
        /// A member connected to this user's game server: its rules, and the other members told.
        /// </summary>
        public void ClientConnectedXbox(string userId)
        {
            SetXbox(userId, true);
            XboxManager xbox = new XboxManager(this);
            foreach (IShareBase share in xbox.GetLocalShares())
                LeafShareContainer.SCManager.SetXBoxRule(userId, NetID, true, true, share);
            xbox.OnNotifyAllXboxMembers(userId, true);
        }

        /// <summary>
        /// A member left this user's game server: its rules go, and the other members are told.
        /// </summary>
        public void ClientDisconnectedXbox(string userId)
        {
            SetXbox(userId, false);
            LeafShareContainer.SCManager.SetXBoxRule(userId, NetID, false, true, null);
            new XboxManager(this).Notifyp2pDosconnected(userId);
        }

        public void ClientWasConnectedXbox(string userId) { SetXbox(userId, true); }
        public void ClientWasDisconnectedXbox(string userId) { SetXbox(userId, false); }

        /// <summary>
        /// The member's game server node reads "Disconnect" while the Xbox link is up.
        /// </summary>
        private void SetXbox(string userId, bool connected)
        {
            MemberNode member = Member(userId);
            if (member != null && member.XBoxNode != null)
                member.XBoxNode.Text = connected ? GAMETEXTSTATE.X_off : GAMETEXTSTATE.X_on;
        }

        public void EnableToolBar(bool enable)
        {
            Enabled = enable;
        }

        /// <summary>
        /// A double click on a connected member opens the chat with the member: the messenger
        /// plug-in's window, its messages sent through Sender (as MainPanel opens it for a message
        /// received). One on an enabled share node of the member uses that share.
        /// </summary>
        protected override void OnNodeMouseDoubleClick(TreeNodeMouseClickEventArgs e)
        {
            base.OnNodeMouseDoubleClick(e);
            ShareNode shareNode = e.Node as ShareNode;
            if (shareNode != null && shareNode.EnabledNode && shareNode.Parent is MemberNode)
            {
                UseShare((MemberNode)shareNode.Parent, shareNode);
                return;
            }
            MemberNode member = e.Node as MemberNode;
            RallaLix.Model.plugin.IM.IIMManager im = (RallaLix.Model.plugin.IM.IIMManager)utils.plugins.PluginManager.Instance.GetPlugin(ObdaRa.Utils.PLUGINID.IM);
            if (member == null || !member.IsConnected || im == null)
                return;
            Utils.Utils.UserSettings me = Utils.Utils.LeafConfiguration.Instance.UserSettings;
            im.Chat.Sender = LeafClient.ui.helpers.Sender.GetInstance();
            im.Owner = new MemberNode(me.Name, me.FirstName, me.LastName, me.Email, (int)UserState.isConnected);
            im.IMWindow.Show(new RallaLix.Model.plugin.IM.MsgContent(member, NetID, string.Empty), false);
        }

        /// <summary>
        /// "View shared files" opens each of the member's folder shares as a share link is opened;
        /// "Connect to game server" joins the member's game server (its rules, then XBOXCONNECT,
        /// whose answer turns the caption) and leaves it again; "Connect to computer" turns the
        /// route to the member's computer on and off.
        /// </summary>
        private void UseShare(MemberNode member, ShareNode shareNode)
        {
            if (shareNode.Id == ObdaRa.Utils.DEFAULTID.File)
            {
                foreach (IShareBase share in LeafShareContainer.SCManager.GetRemoteShares(member.UserID, NetID))
                    if (share.ShareType == TypeOfShare.File)
                        new LeafClient.Services.LeafService.LeafService().OpenURL(string.Format(@"\\{0}\{1}", member.IP, share.Alias));
            }
            else if (shareNode.Id == ObdaRa.Utils.DEFAULTID.XBox)
            {
                XboxManager xbox = new XboxManager(this);
                if (!member.IsCheckedXBOXNode())
                {
                    xbox.EnableXboxShareForCreater(true);
                    LeafShareContainer.SCManager.XboxConnect(member.IP, NetID);
                }
                else
                {
                    xbox.DisableXboxShareForMembers();
                    LeafShareContainer.SCManager.XboxDisconnect(member.IP, NetID);
                    SetXbox(member.UserID, false);
                }
            }
            else if (shareNode.Id == ObdaRa.Utils.DEFAULTID.WMedia)
            {
                bool connect = !member.IsCheckedVPNNode();
                LeafShareContainer.SCManager.SetVpnRule(member.UserID, NetID, connect, false);
                shareNode.Text = connect ? VPNTEXTSTATE.X_off : VPNTEXTSTATE.X_on;
            }
        }
    }
}
