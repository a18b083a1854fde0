/*
 * Main window panel of the client. It holds a toolbar, a tab control and a status bar: the
 * Networks tab lists each network as a collapsible bar holding a NetworkViewer tree, next to a
 * Share tab, and the status bar shows connection warnings and a progress marquee. MPUpdate
 * receives UIEventArgs messages by id and routes them to handlers that add or remove networks and
 * members, update member status, and drive each member's VirtualConn task and state together with
 * the shared ReallyP2PConnMap of real connections. The Networks property rebuilds its list from
 * the bars on every read, and most handlers search that list by network or user id. Connection
 * errors collect in p2pErrors until the status bar dialog or a reset clears them, and per-network
 * settings are saved to and loaded from NetConfig.xml. Handlers that notify, queue commands or
 * update menus cast Owner to MainForm, so the host must be set before messages arrive.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using System.IO;

using Leaf.Components.Controls;
using Leaf.Controls;
using Leaf.RD.Viewer;
using LeafClient.ui.helpers;
using LeafClient.ui.msgwindow;
using RallaLix.Model;
using RallaLix.Model.Collection;
using RallaLix.Model.plugin.IM;
using RallaLix.Model.utils;
using LeafModel.p2p;
using NorvaLor;
using NorvaLor.Properties;
using ObdaRa.Utils;
using utils.plugins;
using Utils.Utils;

namespace LeafClient.ui.controls
{
	/// <summary>
	/// Every network shown here is an ExplorerBar in barCollection whose Tag holds the network id
	/// and whose Items[0] is a control holder wrapping a NetworkViewer. Nearly every method finds
	/// networks by comparing bar.Tag.ToString() and casts Items[0] this way, so a bar built any
	/// other way breaks those casts.
	/// </summary>
	public class MainPanel : Panel, IData
	{
		#region Consts

		/// <summary>
		/// Captions for stbPnlState. VerifyP2PConnect picks WARNING when the error queue has
		/// entries and NORMAL otherwise, UIResetP2PConnError restores NORMAL, and WebConnectionLost
		/// sets BADCONNECTION.
		/// </summary>
		private const string STBARCAPTION_WARNING = "Connected";
		private const string STBARCAPTION_NORMAL = "Online";
		private const string STBARCAPTION_CONNECTION = "Connection";
		private const string STBARCAPTION_BADCONNECTION = "Warning";
		#endregion
		#region Variables

		#region - Designer
        private System.Windows.Forms.ToolBar tlbMain;
        private System.Windows.Forms.ToolBarButton tlbBtnMember;
        private System.Windows.Forms.ToolBarButton tlbBtnNetwork;
        private System.Windows.Forms.Panel pnlChild;
        private System.Windows.Forms.TabControl tabCtrl;
        private System.Windows.Forms.TabPage tpNetworks;
        private System.Windows.Forms.TabPage tpShare;
        private System.Windows.Forms.TabPage tpPlugins;
        private acclExplorerBar barCollection;
        private ContextMenu contMenu;
        private MenuItem miCon_OpenNet;
        private MenuItem miCon_DeleteNet;
        private MenuItem miCon_Separator1;
        private MenuItem miCon_Connect;
        private MenuItem miCon_LeaveNetwork;
        private MenuItem miCon_Separator2;
        private ImageList imglTlb;
        private StatusBar statusBar;
        private StatusBarPanel stbPnlState;
        private StatusBarPanel stbPnlPicture;
        /// <summary>
        /// Mouse-down hit area on the status bar, x 71 to 93 and y 0 to 22. It lies just right of
        /// the 70-pixel state panel, where the 22-pixel picture panel shows the warning icon;
        /// statusBar_MouseDown tests points against it.
        /// </summary>
        private Rectangle mouseClickRec = new Rectangle(71, 0, 23, 23);
        /// <summary>
        /// Marquee bar hosted inside the status bar; it stays hidden until EnableProgress and is
        /// hidden again by DisableProgress.
        /// </summary>
        private LeafProgressBar progBarConnect;
        private SharePanel pnlShare;
        
        #endregion

        /// <summary>
        /// Set by a mouse-down over the warning icon and consumed by the next double-click, so a
        /// double-click elsewhere on the status bar opens no error dialog.
        /// </summary>
        private bool IsValidMouseClick = false;

        /// <summary>
        /// Bar last right-clicked. barCollection_BarClick sets it before showing the context menu,
        /// and the menu handlers act on it.
        /// </summary>
        private ExplorerBar selectedBar = null;

        /// <summary>
        /// Host form. Every notification, message-queue and update call casts it to MainForm, so it
        /// must be a MainForm before any message reaches MPUpdate; the parameterless constructor
        /// leaves it null.
        /// </summary>
        private Form owner;

        private LeafQueue<string, string> p2pErrors;//Current p2p connection error manager

        /// <summary>
        /// Public flag reset to false when LogStateChanged sees StartUp mode; nothing else here
        /// reads or sets it.
        /// </summary>
        public bool IsShortCuted;

        #endregion

        #region Constructors

		/// <summary>
		/// Builds the controls first, then LoadResources fills the toolbar image list and creates
		/// the error queue. p2pErrors stays null until that second call, so the order matters.
		/// </summary>
		public MainPanel()
		{
            //Initializes designer variables and methods
			InitializeComponent();

			//Load specific resources for MainPanel
			LoadResources();
		}

		/// <summary>
		/// Chains to the parameterless constructor and only then records the host form.
		/// </summary>
		public MainPanel(Form winForm): this()
		{
			owner = winForm;
		}
		
		~MainPanel()
		{
			// Runs on the finalizer thread, so no control is touched: only unmanaged cleanup.
			Dispose(false);
		}

        #endregion

        #region Methods

        #region InitializeComponent
        /// <summary>
        /// Builds the layout: a toolbar at the top, and pnlChild filling the rest with a tab
        /// control that holds the Networks tab (barCollection) and the Share tab (pnlShare). A
        /// status bar docked at the bottom carries the state and picture panels, with the progress
        /// bar placed inside it at x 90, after those two panels. Layout is suspended on the
        /// containers while children are added and resumed without an immediate relayout.
        /// </summary>
        private void InitializeComponent()
        {
            this.barCollection = new Leaf.Components.Controls.acclExplorerBar();
            this.tlbMain = new System.Windows.Forms.ToolBar();
            this.tlbBtnMember = new System.Windows.Forms.ToolBarButton();
            this.tlbBtnNetwork = new System.Windows.Forms.ToolBarButton();
            this.statusBar = new System.Windows.Forms.StatusBar();
            this.stbPnlState = new System.Windows.Forms.StatusBarPanel();
            this.stbPnlPicture = new System.Windows.Forms.StatusBarPanel();
            this.imglTlb = new System.Windows.Forms.ImageList();
            this.pnlChild = new System.Windows.Forms.Panel();
            this.tabCtrl = new System.Windows.Forms.TabControl();
            this.tpNetworks = new System.Windows.Forms.TabPage();
            this.tpShare = new System.Windows.Forms.TabPage();
            this.tpPlugins = new System.Windows.Forms.TabPage();
            this.contMenu = new System.Windows.Forms.ContextMenu();
            this.miCon_OpenNet = new System.Windows.Forms.MenuItem();
            this.miCon_DeleteNet = new System.Windows.Forms.MenuItem();
            this.miCon_Separator1 = new System.Windows.Forms.MenuItem();
            this.miCon_Connect = new System.Windows.Forms.MenuItem();
            this.miCon_LeaveNetwork = new System.Windows.Forms.MenuItem();
            this.miCon_Separator2 = new System.Windows.Forms.MenuItem();
            this.pnlShare = new SharePanel(this);
            this.progBarConnect = new Leaf.Controls.LeafProgressBar(true);
            this.pnlChild.SuspendLayout();
            this.tabCtrl.SuspendLayout();
            this.tpNetworks.SuspendLayout();
            this.SuspendLayout();
            // 
            // barCollection
            // 
            this.barCollection.AnimateStateChanges = true;
            this.barCollection.BackColor = System.Drawing.SystemColors.Control;
            this.barCollection.Dock = System.Windows.Forms.DockStyle.Fill;
            this.barCollection.DrawingStyle = Leaf.Components.Controls.ExplorerBarDrawingStyle.Gradient;
            this.barCollection.ImageList = null;
            this.barCollection.Location = new System.Drawing.Point(0, 0);
            this.barCollection.Mode = Leaf.Components.Controls.ExplorerBarMode.Full;
            this.barCollection.Name = "barCollection";
            this.barCollection.Redraw = true;
            this.barCollection.ShowFocusRect = true;
            this.barCollection.TabIndex = 0;
            this.barCollection.TitleImageList = null;
            this.barCollection.ToolTip = null;
            this.barCollection.BackColorEnd = System.Drawing.SystemColors.ControlLight;
            this.barCollection.BackColorStart = System.Drawing.SystemColors.Control;
            this.barCollection.BarClick += new Leaf.Components.Controls.ExplorerBarClickEventHandler(this.barCollection_BarClick);
            // 
            // pnlShare
            // 
            this.pnlShare.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlShare.Location = new System.Drawing.Point(0, 0);
            this.pnlShare.Name = "pnlShare";
            this.pnlShare.TabIndex = 10;
            // 
            // contMenu
            // 
            this.contMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.miCon_OpenNet,
            this.miCon_Separator1,
            this.miCon_DeleteNet,
            this.miCon_Separator2,
            this.miCon_Connect,
            this.miCon_LeaveNetwork});
            // 
            // miCon_OpenNet
            // 
            this.miCon_OpenNet.Index = 0;
            this.miCon_OpenNet.Text = "O&pen network";
            this.miCon_OpenNet.Click += new System.EventHandler(this.miCon_OpenNet_Click);
            //
            // miCon_Separator1
            //
            this.miCon_Separator1.Index = 1;
            this.miCon_Separator1.Text = "-";
            // 
            // miCon_DeleteNet
            // 
            this.miCon_DeleteNet.Index = 2;
            this.miCon_DeleteNet.Text = "D&elete network";
            this.miCon_DeleteNet.Click += new System.EventHandler(this.miCon_DeleteNet_Click);
            //
            // miCon_Separator2
            //
            this.miCon_Separator2.Index = 3;
            this.miCon_Separator2.Text = "-";
            // 
            // miCon_Connect
            // 
            this.miCon_Connect.Index = 4;
            this.miCon_Connect.Text = "C&onnect";
            this.miCon_Connect.Click += new System.EventHandler(this.miCon_Connect_Click);
            //
            // miCon_LeaveNetwork
            //
            this.miCon_LeaveNetwork.Index = 5;
            this.miCon_LeaveNetwork.Text = "L&eave network";
            this.miCon_LeaveNetwork.Click += new System.EventHandler(this.miCon_LeaveNetwork_Click);
            // 
            // progBarConnect
            // 
            this.progBarConnect.Location = new System.Drawing.Point(90, 4);
            this.progBarConnect.Name = "progBarConnect";
            this.progBarConnect.Size = new System.Drawing.Size(140, 16);
            this.progBarConnect.TabIndex = 2;
            this.progBarConnect.Marquee = true;
            this.progBarConnect.Visible = false;
            this.progBarConnect.Delay = 3;
            // 
            // stbPnlState
            // 
            this.stbPnlState.BorderStyle = System.Windows.Forms.StatusBarPanelBorderStyle.None;
            this.stbPnlState.MinWidth = 70;
            this.stbPnlState.Text = STBARCAPTION_NORMAL;
            this.stbPnlState.Width = 70;
            // 
            // stbPnlPicture
            // 
            this.stbPnlPicture.BorderStyle = System.Windows.Forms.StatusBarPanelBorderStyle.None;
            this.stbPnlPicture.MinWidth = 22;
            this.stbPnlPicture.Width = 22;
            this.stbPnlPicture.Icon = null;
            // 
            // pnlMain
            // 
            this.Controls.Add(this.statusBar);
            this.Controls.Add(this.pnlChild);
            this.Controls.Add(this.tlbMain);
            this.Location = new System.Drawing.Point(0, 0);
            this.Name = "pnlMain";
            // 
            // tlbMain
            // 
            this.tlbMain.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
            this.tlbMain.AutoSize = true;
            this.tlbMain.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.tlbBtnMember,
            this.tlbBtnNetwork});
            this.tlbMain.ButtonSize = new System.Drawing.Size(81, 48);
            this.tlbMain.ImageList = this.imglTlb;
            this.tlbMain.Location = new System.Drawing.Point(0, 0);
            this.tlbMain.Name = "tlbMain";
            this.tlbMain.ShowToolTips = true;
            this.tlbMain.TabIndex = 0;
            this.tlbMain.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.tlbMain_ButtonClick);
            // 
            // tlbBtnMember
            // 
            this.tlbBtnMember.Text = "Add Member";
            this.tlbBtnMember.Tag = "tlbBtnMember";
            // 
            // tlbBtnNetwork
            // 
            this.tlbBtnNetwork.Text = "Create Network";
            this.tlbBtnNetwork.Tag = "tlbBtnNetwork";
            // 
            // imglTlb
            // 
            this.imglTlb.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imglTlb.ImageSize = new System.Drawing.Size(32, 32);
            this.imglTlb.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // pnlChild
            // 
            this.pnlChild.Controls.Add(this.tabCtrl);
            this.pnlChild.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlChild.Location = new System.Drawing.Point(0, 52);
            this.pnlChild.Name = "pnlChild";
            this.pnlChild.TabIndex = 1;
            this.pnlChild.AutoScroll = false;
            // 
            // statusBar
            //             
            this.statusBar.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.statusBar.Location = new System.Drawing.Point(0, 374);
            this.statusBar.Name = "statusBar";
            this.statusBar.TabIndex = 2;
            this.statusBar.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {

            this.stbPnlState,
            this.stbPnlPicture});
            this.statusBar.ShowPanels = true;
            this.statusBar.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.statusBar.Controls.Add(this.progBarConnect);
            this.statusBar.DoubleClick += new System.EventHandler(this.statusBar_DoubleClick);
            this.statusBar.MouseDown += new System.Windows.Forms.MouseEventHandler(this.statusBar_MouseDown);

            // 
            // tabCtrl
            // 
            this.tabCtrl.Controls.Add(this.tpNetworks);
            this.tabCtrl.Controls.Add(this.tpShare);
            this.tabCtrl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.tabCtrl.Location = new System.Drawing.Point(-4, 0);
            this.tabCtrl.Size = new System.Drawing.Size(this.tabCtrl.Size.Width + 8, this.tabCtrl.Size.Height - this.statusBar.Size.Height + 4);
            this.tabCtrl.Name = "tabCtrl";
            this.tabCtrl.SelectedIndex = 0;
            this.tabCtrl.TabIndex = 0;
            // 
            // tpNetworks
            // 
            this.tpNetworks.Controls.Add(this.barCollection);
            this.tpNetworks.Cursor = System.Windows.Forms.Cursors.Default;
            this.tpNetworks.Location = new System.Drawing.Point(0, 22);
            this.tpNetworks.Name = "tpNetworks";
            this.tpNetworks.TabIndex = 0;
            this.tpNetworks.Text = "Networks";
            // 
            // tpShare
            // 
            this.tpShare.Location = new System.Drawing.Point(0, 22);
            this.tpShare.Name = "tpShare";
            this.tpShare.TabIndex = 1;
            this.tpShare.Text = "Share";
            this.tpShare.Controls.Add(this.pnlShare);
            // 
            // tpPlugins
            // 
            this.tpPlugins.Location = new System.Drawing.Point(0, 22);
            this.tpPlugins.Name = "tpPlugins";
            this.tpPlugins.TabIndex = 2;
            this.tpPlugins.Text = "Plugins";
            this.pnlChild.ResumeLayout(false);
            this.tabCtrl.ResumeLayout(false);
            this.tpNetworks.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        #region LoadResources
        /// <summary>
        /// Loads specific resources for MainPanel.
        /// </summary>
        private void LoadResources()
        {
            // Images are added in button order, so index 0 is the add-member picture and index 1
            // the create-network picture, matching the ImageIndex values set next.
            imglTlb.Images.Add(NorvaLor.Resources.Main_Panel_Tool_Bar_AddMember);
            imglTlb.Images.Add(NorvaLor.Resources.Main_Panel_Tool_Bar_CreateNetwork);

            tlbBtnMember.ImageIndex = 0;
            tlbBtnNetwork.ImageIndex = 1;

            // The error queue exists only after this runs; AddP2PConnectErrorString,
            // VerifyP2PConnect, UIResetP2PConnError and P2PErrors all use it.
            this.p2pErrors = new LeafQueue<string, string>(false);
        }
        #endregion

        #region Initialize
		/// <summary>
		/// Sets the drawing and mouse styles of the panel.
		/// </summary>
		private void Initialize()
		{
            // pnlMain
			this.SuspendLayout();
            // Turns on double buffering and full repaint on resize, with the control handling its
            // own mouse input and its click and double-click events.
            this.SetStyle(ControlStyles.ResizeRedraw |
                       ControlStyles.StandardClick |
                       ControlStyles.UserMouse |
                       ControlStyles.StandardDoubleClick |
                       ControlStyles.AllPaintingInWmPaint |
                       ControlStyles.OptimizedDoubleBuffer, true);            
			this.ResumeLayout(false);
		}
        #endregion
                
        #region Dispose
        /// <summary>
		/// Releases all resources used by this control.
		/// </summary>
		/// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
		protected override void Dispose( bool disposing )
		{
            //Removes event's listners
            if (disposing)
            {
                // Detaches the handlers InitializeComponent attached, only when managed state is
                // being disposed; the finalizer path passes false and touches no control.
                tlbMain.ButtonClick -= new System.Windows.Forms.ToolBarButtonClickEventHandler(tlbMain_ButtonClick);
                barCollection.BarClick -= new Leaf.Components.Controls.ExplorerBarClickEventHandler(barCollection_BarClick);
                miCon_OpenNet.Click -= new EventHandler(miCon_OpenNet_Click);
                miCon_DeleteNet.Click -= new EventHandler(miCon_DeleteNet_Click);
                miCon_Connect.Click -= new EventHandler(miCon_Connect_Click);
                statusBar.DoubleClick -= new EventHandler(statusBar_DoubleClick);
                statusBar.MouseMove -= new MouseEventHandler(statusBar_MouseDown);
            }
			
			// Base disposal runs after the handlers are detached, on both the dispose path and the
			// finalizer path.
			base.Dispose(disposing);
		}

		#endregion

        #region MPUpdate
        /// <summary>
        /// Central dispatcher for UI messages: args_.MsgId picks a handler and hash keys supply its
        /// arguments. Key spelling differs by message, for example NetID in most cases but netId
        /// and userId in the forwarding cases, so a new case must use the keys its sender writes.
        /// </summary>
        public void MPUpdate(UIEventArgs args_)
        {
            // Any exception is caught and written to the console with its stack trace, so one bad
            // message does not stop later ones. This includes a missing key whose null value is
            // cast to bool or int, a wrong argument type in a cast, and an Owner that is not a
            // MainForm.
            try
            {
                // Unmatched ids fall to the default branch and are ignored.
                switch (args_.MsgId)
                {
                    //A member changed its share list
                    case (int)ClientP2PMessages.SharingFile:
                        ChangeRemShareList((string)args_.hash["NetID"], (string)args_.hash["UserID"]);
                        break;

                    //Xbox was connected
                    case (int)ClientP2PMessages.XboxConnected:
                        ConnectedXbox((string)args_.hash["userId"], (string)args_.hash["netId"]);
                        break;

                    //People in network talk to client that Xbox was connected
                    case (int)ClientP2PMessages.ConnectedXbox:
                        ClientConnectedXbox((string)args_.hash["userId"], (string)args_.hash["netId"]);
                        break;

                    //People in network talk to client that Xbox was disconnected
                    case (int)ClientP2PMessages.DisconnectedXbox:
                        ClientDisconnectedXbox((string)args_.hash["userId"], (string)args_.hash["netId"]);
                        break;

                    //People in network talk to client that Xbox was connected
                    case (int)ClientP2PMessages.WasConnectedXbox:
                        ClientWasConnectedXbox((string)args_.hash["userId"], (string)args_.hash["netId"]);
                        break;

                    //People in network talk to client that Xbox was disconnected
                    case (int)ClientP2PMessages.WasDisconnectedXbox:
                        ClientWasDisconnectedXbox((string)args_.hash["userId"], (string)args_.hash["netId"]);
                        break;

                    //Change auto connection state
                    case (int)LocalP2PMessages.ChangeAutoConn:
                        {
                            // This case requires NetworkEventArgs; any other argument type throws
                            // an InvalidCastException, which the outer catch logs.
                            NetworkEventArgs args = (NetworkEventArgs)args_;
                            SetAutoConnect((string)args.hash["NetID"], (bool)args.hash["Autocon"]);
                        }
                        break;

		            // The hash must carry NetID, NetName, NetOwner and a ContactCollection under
		            // Contacts, because InviteNetwork reads all four.
		            case (int)ClientP2PMessages.DoInvite:
			            InviteNetwork(args_.hash);
			            break;

                    case (int)LocalP2PMessages.AddNetOrMember:
                        {
                            string message = string.Empty;

                            if (args_ is NetworkEventArgs)
                            {
                                bool autoconn = false;

                                // A message without an AutoConnect key makes the new network
                                // auto-connect; with the key, its bool value is used.
                                if(!args_.hash.ContainsKey("AutoConnect"))
                                    autoconn = true;
                                else
                                    autoconn = (bool)args_.hash["AutoConnect"];

                                AddNetworkToExpBar((string)args_.hash["NetID"], (string)args_.hash["NetName"], (string)args_.hash["NetOwner"], autoconn);
                            }

                            // Member additions update the tree first, then queue a tray
                            // notification. GetAddMemberMessage returns an empty string unless
                            // MESSAGE_TYPE is SESSION_ADD_MEMBER.
                            if (args_ is ContactEventArgs)
                            {
                                AddMemberToExpBar((IContact)args_.hash["User"], (string)args_.hash["NetID"]);
                                ((MainForm)Owner).AddSystemTrayNotification("ADD_MEMBER_MESSAGE", GetAddMemberMessage(args_.hash));
                            }

                            break;
                        }

                    case (int)LocalP2PMessages.DeleteNetOrMember:
                        {
                            string message = string.Empty;

                            if (args_ is NetworkEventArgs)
                            {
                                // Both a whole-network deletion and the removal of the logged user
                                // from a network get a tray message from GetDeleteNetworkMessage.
                                // The tray call comes before the bar is removed because the
                                // message text looks the network up among the current bars.
                                if ((P2P_4D_MESSAGE)args_.hash["MESSAGE_TYPE"] == P2P_4D_MESSAGE.PM_DELETE_NETWORK)
                                {
                                    ((MainForm)Owner).AddSystemTrayNotification("DELETE_NETWORK_MESSAGE", GetDeleteNetworkMessage(args_.hash));
                                }

                                if ((P2P_4D_MESSAGE)args_.hash["MESSAGE_TYPE"] == P2P_4D_MESSAGE.PM_DELETE_MEMBER_FOR_LOGGEDUSER)
                                {
                                    ((MainForm)Owner).AddSystemTrayNotification("DELETE_MEMBER_MESSAGE_FOR_LOGGEDUSER", GetDeleteNetworkMessage(args_.hash));
                                }

                                RemoveNetworkFromExpBar((string)args_.hash["NetID"]);
                            }

                            // The notification is built before RemoveMemberFromExpBar for the same
                            // reason: GetDeleteMemberMessage looks up the network and the member
                            // in the current trees and returns empty if either is gone.
                            if (args_ is ContactEventArgs)
                            {
                                ((MainForm)Owner).AddSystemTrayNotification("DELETE_MEMBER_MESSAGE", GetDeleteMemberMessage(args_.hash));
                                RemoveMemberFromExpBar((string)args_.hash["UserID"], (string)args_.hash["NetID"]);
                            }

                            break;
                        }

                    case (int)LocalP2PMessages.ChangeStatus:
                        // Status changes go to the matching network's ChangeStatus together with a
                        // fresh set of share nodes; the tray text uses the owner template only for
                        // SESSION_ADD_MEMBER.
                        ChangeMemberStatus((string)args_.hash["NetID"], (string)args_.hash["UserID"], (int)args_.hash["Status"]);
                        ((MainForm)Owner).AddSystemTrayNotification("ADD_MEMBER_MESSAGE_FOR_OWNER", GetNewStatusMessage(args_.hash));
                        break;
					
					case (int)LocalP2PMessages.ChangeId:
						// The hash carries the new contact under User and the old id under
						// PrevUserID; the tray text from ChangeMemberIdMessage is empty.
						ChangeMemberId((string)args_.hash["NetID"], (IContact)args_.hash["User"], (string)args_.hash["PrevUserID"]);
                        ((MainForm)Owner).AddSystemTrayNotification("ADD_MEMBER_MESSAGE_FOR_OWNER", ChangeMemberIdMessage(args_.hash));
                        break;

                    case (int)LocalP2PMessages.DoAutoConnect:
                        // Auto-connect requests run the same whole-network connect as the Connect
                        // menu item, after the network is marked as auto-run.
                        AutoConnect((string)args_.hash["NetID"]);
                        break;

                    case (int)LocalP2PMessages.DoConnDriver:
                        // The connection-driver cases cast to ChangeConnectionEventArgs and read
                        // UserID plus, where needed, NetID, IncomConn, IP, RESULT or Conn_Error.
                        ChangeConnectionEventArgs args_openConn = (ChangeConnectionEventArgs)args_;
                        OpenConnection((string)args_openConn.hash["NetID"], (string)args_openConn.hash["UserID"], (bool)args_openConn.hash["IncomConn"]);
                        break;

                    case (int)LocalP2PMessages.RejectConnDriver:
                        ChangeConnectionEventArgs args_rejectConn = (ChangeConnectionEventArgs)args_;
                        RejectConntction((string)args_rejectConn.hash["UserID"]);
                        break;

                    case (int)LocalP2PMessages.CloseConnDriver:
                        ChangeConnectionEventArgs args_closeConn = (ChangeConnectionEventArgs)args_;
                        CloseConnection((string)args_closeConn.hash["UserID"], (string)args_closeConn.hash["NetID"]);
                        break;

                    case (int)LocalP2PMessages.CloseRConnDriver:
                        ChangeConnectionEventArgs args_closeReallyConn = (ChangeConnectionEventArgs)args_;
                        CloseReallyConnection((string)args_closeReallyConn.hash["UserID"]);
                        break;

                    case (int)LocalP2PMessages.RefOffConnDriver:
                        ChangeConnectionEventArgs args_offlineConn = (ChangeConnectionEventArgs)args_;
                        OfflineConnection((string)args_offlineConn.hash["UserID"], (string)args_offlineConn.hash["NetID"]);
                        break;

                    case (int)LocalP2PMessages.RefROffConnDriver:
                        ChangeConnectionEventArgs args_offlineReallyConn = (ChangeConnectionEventArgs)args_;

                        // An empty NetID applies the offline reset to the user in every network;
                        // any other value, null included, uses the single-network overload.
                        if (((string)args_offlineReallyConn.hash["NetID"]) != string.Empty)
                            OfflineReallyConnection((string)args_offlineReallyConn.hash["UserID"], (string)args_offlineReallyConn.hash["NetID"]);
                        else
                            OfflineReallyConnection((string)args_offlineReallyConn.hash["UserID"]);
                        break;

                    case (int)LocalP2PMessages.RefErrConnDriver:
                        ChangeConnectionEventArgs args_errorConn = (ChangeConnectionEventArgs)args_;

                        // Errors are split the same way: an empty NetID selects the overload that
                        // marks the user as failed in all networks.
                        if (((string)args_errorConn.hash["NetID"]) != string.Empty)
                            ErrorConnection((string)args_errorConn.hash["UserID"], (string)args_errorConn.hash["NetID"], (string)args_errorConn.hash["Conn_Error"]);
                        else
                            ErrorConnection((string)args_errorConn.hash["UserID"], (string)args_errorConn.hash["Conn_Error"]);
                        break;

                    case (int)LocalP2PMessages.DoReallyConn:
                        ChangeConnectionEventArgs args_openReallyConn = (ChangeConnectionEventArgs)args_;
                        // RESULT goes through Convert.ToInt32, so it may arrive boxed as any
                        // convertible numeric type or as a numeric string.
                        OpenReallyConntction((string)args_openReallyConn.hash["UserID"], (string)args_openReallyConn.hash["NetID"], (string)args_openReallyConn.hash["IP"], System.Convert.ToInt32(args_openReallyConn.hash["RESULT"]));
                        break;

                    case (int)LocalP2PMessages.SetIncomRP2PConn:
                        // Incoming real-connection opens and closes carry the remote user id and
                        // the named-connection value NConn.
                        P2PConnForMember((string)args_.hash["UserID"], (string)args_.hash["NConn"]);
                        break;

                    case (int)LocalP2PMessages.SetIncomRP2PDisConn:
                        P2PDisConnForMember((string)args_.hash["UserID"], (string)args_.hash["NConn"]);
                        break;

					case (int)LocalP2PMessages.RecMessage:
						// Chat text is shown only for senders who pass the checks in
						// ReceiveCHMessage.
						ReceiveCHMessage((string)args_.hash["userId"], (string)args_.hash["Message"]);
						break;

                    case (int)LocalP2PMessages.RefErrP2PConn:
                        ChangeConnectionEventArgs args_ererrorConn = (ChangeConnectionEventArgs)args_;
                        // This error message uses the one-argument overload, which only stops the
                        // user in networks with P2PConnected set and records nothing in the error
                        // queue.
                        ErrorConnection((string)args_ererrorConn.hash["UserID"]);
                        break;

                    case (int)LocalP2PMessages.ClearNetworkList:
                        // Removes every network bar after saving their settings and empties the
                        // real-connection map.
                        ClearNetworks();
                        break;
                    //Network console
                    case (int)LocalP2PMessages.NC_ConnectionLost:
                        // Network console messages toggle the whole panel between its disabled
                        // warning state and its restored state.
                        WebConnectionLost();
                        break;
                    //Network console
                    case (int)LocalP2PMessages.NC_ConnectionRestore:
                        WebConnectionRestore();
                        break;

                    default:
                        break;
                }
            }
            catch (Exception error)
            {
                Utils.Utils.LeafConfiguration.Instance.ToConsole(
                    "On layer MainPanel occured the exception: {0}",
                    error.Message);

                Utils.Utils.LeafConfiguration.Instance.ToConsole(
                    "Stack trace: {0}",
                    error.StackTrace);
            }
        }


		/// <summary>
		/// Requests connections by setting VirtualConn.ConnTask; nothing in this method opens a
		/// connection itself. If the P2P manager is not Started it shows an information box and
		/// changes nothing, and that also applies when WebConnectionRestore or
		/// CheckConnectionStatus call it.
		/// </summary>
		private void Openp2pConnection(INetwork net, IContact cont)
		{
            if (LeafClientApp.P2PManager.P2PState != P2PState.Started)
            {
                RallaLix.Model.utils.UI.SafetyWindowShower<MessageForm> msgDlg = new RallaLix.Model.utils.UI.SafetyWindowShower<MessageForm>();
                msgDlg.Show(Owner, RallaLix.Model.utils.UI.TypeIcon.Info, Settings.Default.DEFAULT_CAPTION, Settings.Default.P2P_CONNECTION_ERROR);
                return;
            }
            
			// A specific contact only gets its own connect task, and only when it is online, not
			// pending an invite and not the placeholder; the whole-network loop below is skipped
			// and P2PConnected is left unchanged.
			if (cont !=null)
			{	
				if (cont.Status == (int)UserState.isConnected && cont.InviteStatus == 0 && cont.UserID != DEFAULTID.DefMember)
					cont.VirtualConn.ConnTask = P2PCONN_TASK.CONN;
				return;
			}

			// Whole-network path: each online, non-invited, non-placeholder member that is not
			// already ESTABLISHED gets a CONN task, and established members are skipped.
			foreach (MemberNode node in net.Contacts)
			{
				if (node.Status == (int)UserState.isConnected && node.InviteStatus != (int)InviteState.Invited && node.UserID != DEFAULTID.DefMember)
				{					
					if (node.VirtualConn.ConnState == P2PCONN_STATE.ESTABLISHED)
						continue;
					node.VirtualConn.ConnTask = P2PCONN_TASK.CONN;
				}
			}
			// The network is flagged connected even when no member qualified, for example when all
			// are offline. Incoming connections and chat are accepted only for flagged networks.
			net.P2PConnected = true;
		}


        /// <summary>
        /// Mirror of the whole-network connect, with the same Started check.
        /// </summary>
        private void Closep2pConnection(INetwork net)
        {
            if (LeafClientApp.P2PManager.P2PState != P2PState.Started)
            {
                RallaLix.Model.utils.UI.SafetyWindowShower<MessageForm> msgDlg = new RallaLix.Model.utils.UI.SafetyWindowShower<MessageForm>();
                msgDlg.Show(Owner, RallaLix.Model.utils.UI.TypeIcon.Info, Settings.Default.DEFAULT_CAPTION, Settings.Default.P2P_CONNECTION_ERROR);
                return;
            }
            
            foreach (MemberNode node in net.Contacts)
            {
                // Same member filter as the connect loop. Each qualifying node is first set to the
                // HAS_VIRTUALCONN display state and then given a CLOSE task.
                if (node.Status == (int)UserState.isConnected && node.InviteStatus != (int)InviteState.Invited && node.UserID != DEFAULTID.DefMember)
                {
                    node.DisableNode(P2PCONN_STATUS.HAS_VIRTUALCONN);
                    node.VirtualConn.ConnTask = P2PCONN_TASK.CLOSE;
                }
            }
            // Clearing the flag makes P2PConnForMember, P2PDisConnForMember and ReceiveCHMessage
            // skip this network.
            net.P2PConnected = false;
        }
        
            
        /// <summary>
        /// Adds new network into shortcut bar
        /// </summary>
        /// <param name="netName">network name</param>
        private bool AddNetworkToExpBar(string netId, string netName, string netOwner, bool autoconnect)
		{
			// Check for net duplicating
			if (Networks.GetObjectById(netId) != null)
				return false;

			// Create new bar
			barCollection.SuspendLayout();

			// By this point a duplicate id has already returned false, and InviteNetwork relies on
			// that to send no acceptance for a network already listed. The id goes on both the bar
			// Tag, used for every lookup, and the viewer's NetID.
			ExplorerBar bar = new ExplorerBar();
			NetworkViewer tree = new NetworkViewer(this);

			bar.Tag = netId;
			tree.NetID = netId;
			tree.NetworkOwner = netOwner;
			tree.NetworkName = netName;
            tree.AutoConnect = autoconnect;
			bar.ToolTipText = string.Format("{0} network", netName);
			bar.IsSpecial = true;

			// New networks start with one red placeholder node whose id is DEFAULTID.DefMember.
			// AddMemberToExpBar replaces it with the first real member, and RemoveMemberFromExpBar
			// restores it when the tree empties.
			MemberNode node = new MemberNode(DEFAULTID.DefMember, "No members", 0, 0);
			node.ForeColor = System.Drawing.Color.Red;
			tree.Nodes.Add(node);

			// Add NetworkViewer to the bar
			ExplorerBarControlHolderItem item = new ExplorerBarControlHolderItem();
			item.Control = tree;
			bar.Items.Add(item);

			barCollection.Bars.Add(bar);
			// New networks start collapsed.
			bar.State = ExplorerBarState.Collapsed;

			bar.TitleBackColorEnd = SystemColors.InactiveCaption;
            bar.TitleBackColorStart = SystemColors.ActiveCaption;
			bar.BackColor = SystemColors.ControlLight;

			// Layout resumes before the saved settings are loaded, so the NetConfig.xml entry for
			// this id, if any, is applied on top of the values set above, such as AutoConnect.
			barCollection.ResumeLayout(false);

            //Load specific configuration for network
            this.LoadNetConfig(tree);

			return true;
		}

        /// <summary>
        /// Add new user to shortcuts bar
        /// </summary>
        /// <param name="contact">user</param>
        /// <param name="netID">id of the user's network</param>
        private void AddMemberToExpBar(IContact contact, string netID)
        {
            // Find network (Explorer bar)
            barCollection.SuspendLayout();

            // Finds the bar whose Tag equals netID and adds a node for the contact, styled by
            // state. The local user gets no node of their own but can still set the bar title.
            foreach (ExplorerBar bar in barCollection.Bars)
			{
				// Do search for netid
				if (bar.Tag.ToString() == netID)
				{
					MemberNode node = null;
					string netOwner = ((NetworkViewer)((ExplorerBarControlHolderItem)bar.Items[0]).Control).NetworkOwner;
					string netName = ((NetworkViewer)((ExplorerBarControlHolderItem)bar.Items[0]).Control).NetworkName;

                    // Handle self check
                    if (contact.UserID != Utils.Utils.LeafConfiguration.Instance.UserSettings.Name)
                    {
                        // In a network the local user does not own, a contact with Status 0 is not
                        // shown. The break also ends the search over the remaining bars, so no
                        // title is set for that contact.
                        if (netOwner != Utils.Utils.LeafConfiguration.Instance.UserSettings.Name && contact.Status == 0)
                            break;

                        // Id of the first tree node; it equals DefMember only while the
                        // placeholder is still there.
                        string netUser = ((IContact)((NetworkViewer)((ExplorerBarControlHolderItem)bar.Items[0]).Control).Nodes[0]).UserID;

                        // Nodes are styled by state. Status 0 with InviteStatus 0 is red and
                        // suffixed (not joined); Status 1 with InviteStatus 0 is light gray with
                        // the three share nodes. Both of these are registered in ReallyP2PConnMap
                        // by id and name.
                        if (contact.Status == 0 && contact.InviteStatus == 0)
                        {
                            node = new MemberNode(contact, string.Format("{0} {1} (not joined)",
                                contact.FirstName, contact.LastName), 2, 2);
                            node.ForeColor = System.Drawing.Color.Red;
                            ReallyP2PConnMap.AddUser(contact.UserID, contact.FirstName, contact.LastName);
                        }

                        if (contact.Status == 1 && contact.InviteStatus == 0)
                        {
                            node = new MemberNode(contact, string.Format("{0} {1}",
                                contact.FirstName, contact.LastName), 2, 2);

                            node.ForeColor = System.Drawing.Color.LightGray;
                            AddShareToExpBar(ref node);
                            ReallyP2PConnMap.AddUser(contact.UserID, contact.FirstName, contact.LastName);
                        }

                        // Invited contacts are purple, labeled by e-mail when one is set and by
                        // first and last name otherwise, and unlike the two branches above they
                        // are not added to ReallyP2PConnMap.
                        if (contact.InviteStatus == 1)
                        {
                            if (contact.Email != string.Empty)
                                node = new MemberNode(contact, contact.Email, 2, 2);
                            else
                                node = new MemberNode(contact, string.Format("{0} {1}",
                                contact.FirstName, contact.LastName), 2, 2);

                            node.ForeColor = System.Drawing.Color.Purple;
                        }

                        // With real members present, the node is added only if its id is not in
                        // the tree yet, so repeated adds are ignored. With the placeholder
                        // present, the placeholder is removed first, leaving the new node as the
                        // only entry.
                        if (netUser != DEFAULTID.DefMember)
                        {
                            if (((NetworkViewer)((ExplorerBarControlHolderItem)bar.Items[0]).Control).Contacts.GetObjectById(node.UserID) == null)
                                ((NetworkViewer)((ExplorerBarControlHolderItem)bar.Items[0]).Control).Nodes.Add(node);
                        }
                        else if (netUser == DEFAULTID.DefMember)
                        {
                            ((NetworkViewer)((ExplorerBarControlHolderItem)bar.Items[0]).Control).Nodes.RemoveAt(0);
                            ((NetworkViewer)((ExplorerBarControlHolderItem)bar.Items[0]).Control).Nodes.Add(node);
                        }

                        // Any saved per-user settings file is attached to the node after it is in
                        // the tree.
                        this.LoadVNCSettings(node);
                    }

                    // The title changes only when the contact is the owner. With netName Home it
                    // becomes My Home for the local user, or {FirstName}'s Home for another owner.
                    if (netOwner == contact.UserID)
                    {
                        if (contact.UserID == Utils.Utils.LeafConfiguration.Instance.UserSettings.Name)
                            bar.Text = string.Format("My {0}", netName);
                        else
                            bar.Text = string.Format("{0}'s {1}", contact.FirstName, netName);
                    }
                }
			}
			barCollection.ResumeLayout(false);
        }

        /// <summary>
        /// Looks in UserDataPath for a file named from the user id plus a fixed suffix and, when it
        /// exists, builds the node's RDCSettings from it; with no file the node is left unchanged.
        /// </summary>
        private void LoadVNCSettings(MemberNode node)
        {
            if (File.Exists(Path.Combine(Utils.Utils.LeafConfiguration.Instance.UserSettings.UserDataPath, string.Format("{0}{1}.config", node.UserID, "_vncsettings"))))
            {
                node.RDCSettings = new ConnOpts(Path.Combine(Utils.Utils.LeafConfiguration.Instance.UserSettings.UserDataPath, string.Format("{0}{1}.config", node.UserID, "_vncsettings")));
            }
        }

        /// <summary>
        /// Builds the tray text for SESSION_ADD_MEMBER by filling the template with the network's
        /// full name and "First Last [id]"; any other or missing MESSAGE_TYPE gives an empty
        /// string. The network is looked up by NetID among the current bars.
        /// </summary>
        private string GetAddMemberMessage(Hashtable hash)
        {
            if (hash["MESSAGE_TYPE"] != null)
            {
                INetwork net = LookUpNetwork((string)hash["NetID"]);
                IContact user = (IContact)hash["User"];

                if ((P2P_4A_MESSAGE)hash["MESSAGE_TYPE"] == P2P_4A_MESSAGE.SESSION_ADD_MEMBER)
                {
                    return string.Format(Settings.Default.ADD_MEMBER_MESSAGE,
                        net.FullNetworkName, string.Format("{0} {1} [{2}]",
                        user.FirstName, user.LastName, user.UserID));
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Delete network from shortcut bar
        /// </summary>
        /// <param name="netID">network id</param>
        private void RemoveNetworkFromExpBar(string netID)
		{
            barCollection.SuspendLayout();

			// The matching bar is remembered and removed only after the loop, because removing it
			// inside the loop would alter the collection being enumerated.
			ExplorerBar selBar = null;

			foreach (ExplorerBar bar in barCollection.Bars)
			{
				// Map cleanup runs for members of every bar, but RemoveMemberFromMap only counts
				// appearances outside netID. A member of another bar appears in that bar's own
				// network, so only members found in no other network leave ReallyP2PConnMap.
				foreach (MemberNode member in ((NetworkViewer)((ExplorerBarControlHolderItem)bar.Items[0]).Control).Contacts)
				{					
					RemoveMemberFromMap(member.UserID, netID);
				}

				if (bar.Tag.ToString() == netID)
				{
					// The deleted network's bar is collapsed and its viewer destroyed with
					// Destroy(true); ClearNetworks passes false instead.
					bar.State = ExplorerBarState.Collapsed;
					selBar = bar;
					((NetworkViewer)((ExplorerBarControlHolderItem)bar.Items[0]).Control).Destroy(true);					
				}
			}

			if (selBar != null)
				barCollection.Bars.Remove(selBar);
			
            barCollection.ResumeLayout(false);
		}

        /// <summary>
        /// Tray text for the two deletion types: the network-deleted template or the
        /// removed-from-network template, each filled with the network's full name. Any other or
        /// missing type gives an empty string.
        /// </summary>
        private string GetDeleteNetworkMessage(Hashtable hash)
        {
            if (hash["MESSAGE_TYPE"] != null)
            {
                INetwork net = LookUpNetwork((string)hash["NetID"]);

                if ((P2P_4D_MESSAGE)hash["MESSAGE_TYPE"] == P2P_4D_MESSAGE.PM_DELETE_NETWORK)
                {
                    return string.Format(Settings.Default.DELETE_NETWORK_MESSAGE,
                        net.FullNetworkName);
                }

                if ((P2P_4D_MESSAGE)hash["MESSAGE_TYPE"] == P2P_4D_MESSAGE.PM_DELETE_MEMBER_FOR_LOGGEDUSER)
                {
                    return string.Format(Settings.Default.DELETE_MEMBER_MESSAGE_FOR_LOGGEDUSER,
                        net.FullNetworkName);
                }
            }

            return string.Empty;
        }
             

        /// <summary>
        /// Delete member from shortcut bar
        /// </summary>
        /// <param name="userID">users ID</param>
        /// <param name="netID">id of member network</param>
        private void RemoveMemberFromExpBar(string userID, string netID)
        {
            // Map cleanup comes first; the user stays in ReallyP2PConnMap while any other network
            // still lists them.
            this.RemoveMemberFromMap(userID, netID);
			
            // Find Explorer bars
            this.barCollection.SuspendLayout();
            
			foreach (ExplorerBar bar in barCollection.Bars)
			{
                if (bar.Tag.ToString() == netID)
				{
                    MemberNode node = null;

                    // The loop keeps the last node with a matching id.
                    foreach (MemberNode memb in ((NetworkViewer)((ExplorerBarControlHolderItem)bar.Items[0]).Control).Contacts)
                    {
                        if ((memb.UserID.ToString()) == userID)
                            node = memb;
                    }
                        
                    // The node is switched to HAS_VIRTUALCONN through the viewer before it leaves
                    // the tree.
                    if (node != null)
                    {    
                        ((NetworkViewer)((ExplorerBarControlHolderItem)bar.Items[0]).Control).ChangeConnectionStatus(node.UserID, P2PCONN_STATUS.HAS_VIRTUALCONN, string.Empty);
						((NetworkViewer)(((ExplorerBarControlHolderItem)bar.Items[0]).Control)).Nodes.Remove(node);
                    }

					//Add net without members
					if (((NetworkViewer)((ExplorerBarControlHolderItem)bar.Items[0]).Control).Contacts.Count == 0)
					{
						// An emptied tree gets the red placeholder back, so AddMemberToExpBar can
						// replace it again.
						MemberNode n = new MemberNode(DEFAULTID.DefMember, "No members", 0, 0);
						n.ForeColor = System.Drawing.Color.Red;
						((NetworkViewer)(((ExplorerBarControlHolderItem)bar.Items[0]).Control)).Nodes.Add(n);
					}
				}
			}

			this.barCollection.ResumeLayout(false);
        }

        /// <summary>
        /// Returns empty when the network or member cannot be found. An invitee quitting uses the
        /// MESSAGE text from the hash as is, while SESSION_QUIT fills the template with the
        /// network's full name and the member's first and last name.
        /// </summary>
        private string GetDeleteMemberMessage(Hashtable hash)
        {
            if (hash["MESSAGE_TYPE"] != null)
            {
                INetwork net = LookUpNetwork((string)hash["NetID"]);
                IContact user = LookUpMember((string)hash["UserID"]);

                if (net == null || user == null)
                    return string.Empty;

                if ((P2P_4A_MESSAGE)hash["MESSAGE_TYPE"] == P2P_4A_MESSAGE.SESSION_QUIT_INVITEE)
                    return (string)hash["MESSAGE"];

                if ((P2P_4A_MESSAGE)hash["MESSAGE_TYPE"] == P2P_4A_MESSAGE.SESSION_QUIT)
                {
                    return string.Format(Settings.Default.DELETE_MEMBER_MESSAGE,
                       net.FullNetworkName, user.FirstName, user.LastName);
                }
            }

            return string.Empty;
        }


		/// <summary>
		/// Counts each contact with this id in networks other than netId, starting from 1 so that 1
		/// means none. A user in netId and one other network ends at 2 and is kept; a user only in
		/// netId stays at 1 and is removed from ReallyP2PConnMap.
		/// </summary>
		private void RemoveMemberFromMap(string userId, string netId)
		{
			int finded = 1;

			foreach (INetwork net in Networks)
			{
				if (netId != net.NetID)
				{
					foreach(IContact cont in net.Contacts)
					{
						if (cont.UserID == userId)
							finded++;
					}
				}
			}

			if (finded == 1)
			{
				ReallyP2PConnMap.RemoveUser(userId);
			}			

		}		
		
        /// <summary>
        /// Hangs the three standard share nodes under a member node; the ref parameter is never
        /// reassigned.
        /// </summary>
        private void AddShareToExpBar(ref MemberNode node)
        {
            barCollection.SuspendLayout();

            node.Nodes.AddRange(FillShares());

            barCollection.ResumeLayout(false);
        }

        /// <summary>
        /// Passes the new status and a fresh share set to every network whose id matches; the
        /// network applies them to the member.
        /// </summary>
        private void ChangeMemberStatus(string netId, string userId, int status)
        {
            barCollection.SuspendLayout();

            foreach (INetwork net in Networks)
            {
                if (net.NetID == netId)
                {
                    net.ChangeStatus(userId, status, FillShares());
                }
            }

            barCollection.ResumeLayout(false);
        }

        /// <summary>
        /// Returns a new array of new nodes on each call, so every member node gets its own three
        /// share children, with image indices 3, 5 and 4.
        /// </summary>
        private ShareNode[] FillShares()
        {
            return new ShareNode[]
                        {
                            new ShareNode(FILETEXTSTATE.X_on, 3, 3, DEFAULTID.File),
                            new ShareNode(GAMETEXTSTATE.X_on, 5, 5, DEFAULTID.XBox),
                            new ShareNode(VPNTEXTSTATE.X_on, 4, 4, DEFAULTID.WMedia)
                        };
        }

        /// <summary>
        /// Same as GetAddMemberMessage but with the owner template, and with the member taken from
        /// the trees by UserID instead of from the hash.
        /// </summary>
        private string GetNewStatusMessage(Hashtable hash)
        {
            if (hash["MESSAGE_TYPE"] != null)
            {
                INetwork net = LookUpNetwork((string)hash["NetID"]);
                IContact user = LookUpMember((string)hash["UserID"]);

                if ((P2P_4A_MESSAGE)hash["MESSAGE_TYPE"] == P2P_4A_MESSAGE.SESSION_ADD_MEMBER)
                {
                    return string.Format(Settings.Default.ADD_MEMBER_MESSAGE_FOR_OWNER,
                        net.FullNetworkName, string.Format("{0} {1} [{2}]",
                        user.FirstName,
                        user.LastName, user.UserID));
                }
            }

            return string.Empty;
        }
		
        /// <summary>
        /// Finds the node by its previous id in the matching network, gives it the new contact's
        /// identity and redraws the tree. The new id is added to ReallyP2PConnMap, while the
        /// previous id's entry is not removed here.
        /// </summary>
        private void ChangeMemberId(string netID, IContact cont, string prevmember)
        {
            barCollection.SuspendLayout();
            
            foreach (INetwork net in Networks)
			{
                if (net.NetID == netID)
				{
					IContact member = (IContact) net.Contacts.GetObjectById(prevmember);
					
					if (member != null)
					{						
						((MemberNode)member).ChangeUserId(cont);
						((NetworkViewer)net).RefreshTreeView();

                        ReallyP2PConnMap.AddUser(cont.UserID, cont.FirstName, cont.LastName);
					}
				}
			}
            
			barCollection.ResumeLayout(false);
        }        
		
        /// <summary>
        /// Returns an empty string for any hash, so the ChangeId tray notification carries no text.
        /// </summary>
        private string ChangeMemberIdMessage(Hashtable hash)
        {
			return string.Empty;
        }

        private void ClearNetworks()
        {
            // Settings are saved before the bars go, because SaveNetConfig reads Networks, which
            // is rebuilt from the bars.
            SaveNetConfig(Networks);

            barCollection.SuspendLayout();

            // Bars are removed from the front until none remain, each collapsed and its viewer
            // destroyed with Destroy(false); then the real-connection map is emptied as well.
            while (barCollection.Bars.Count > 0)
            {
                barCollection.Bars[0].State = ExplorerBarState.Collapsed;
                ((NetworkViewer)((ExplorerBarControlHolderItem)barCollection.Bars[0].Items[0]).Control).Destroy(false);

                barCollection.Bars.RemoveAt(0);
            }

            barCollection.ResumeLayout(false);

            ReallyP2PConnMap.Clear();
        }

        /// <summary>
        /// Every network with the given id asks its viewer to refresh that user's share state; the
        /// cast assumes each listed network is a NetworkViewer.
        /// </summary>
        private void ChangeRemShareList(string netId, string userId)
        {
            foreach (INetwork net in Networks)
            {
                if (net.NetID == netId)
                {
                    ((NetworkViewer)net).ChangeShareState(userId);
                }
            }
        }


		/// <summary>
		/// Asks the user whether to join an invited network and reports the answer through
		/// MainThreadManager messages.
		/// </summary>
		private void InviteNetwork(Hashtable hash)
		{
            string author = string.Empty;
            // The author label is the owner's "First Last" when the owner is among the invite's
            // contacts, and empty otherwise.
            int index = ((ContactCollection)hash["Contacts"]).IndexOf((string)hash["NetOwner"]);
            if (index != -1)
            {
                IContact user = (IContact)((ContactCollection)hash["Contacts"])[index];                
                author = string.Format("{0} {1}", user.FirstName, user.LastName);                
            }
			
			
			DialogResult res = DialogResult.No;
            // Invites to the network named DefaultFBNetworkName are accepted without showing the
            // dialog.
            if ((string)hash["NetName"] != Utils.Utils.LeafConfiguration.Instance.DefaultFBNetworkName)
                res = ui.msgwindow.InviteForm.Show(Owner, string.Format(Settings.Default.INVITE_MESSAGE, author, (string)hash["NetOwner"], (string)hash["NetName"]), Settings.Default.MESSAGE_CAPTION, (ContactCollection)hash["Contacts"]);
            else 
                res = DialogResult.Yes;

			try
			{
				// On Yes, the network is added and filled with the invite's contacts before
				// acceptance is sent; if it already existed, AddNetworkToExpBar returns false and
				// nothing is sent. The id is converted to int, so a non-numeric NetID throws and
				// the empty catch drops the reply.
				if (res == DialogResult.Yes && AddNetworkToExpBar((string)hash["NetID"], (string)hash["NetName"], (string)hash["NetOwner"], false))
				{
					foreach (IContact member in (ContactCollection)hash["Contacts"])
                    {
                        AddMemberToExpBar(member, (string)hash["NetID"]);						
                    }
					
                    // Initiate acceptance invatation
					LocalAcceptNetworkNotification command = new LocalAcceptNetworkNotification();
					command.network  = System.Convert.ToInt32((string)hash["NetID"]);
					command.username = Utils.Utils.LeafConfiguration.Instance.UserSettings.Name;
					((MainForm)Owner).MainThreadManager.AddMessage(command);
				}
				else if (res == DialogResult.No && Networks.GetObjectById((string)hash["NetID"]) == null)
				{
					// Initiate declining notification
					LocalDeclineNetworkNotification command = new LocalDeclineNetworkNotification();
					// Declines are sent only for networks not already listed; any other dialog
					// result sends nothing.
					command.network  = System.Convert.ToInt32((string)hash["NetID"]);
					command.username = Utils.Utils.LeafConfiguration.Instance.UserSettings.Name;
					((MainForm)Owner).MainThreadManager.AddMessage(command);
				}
            }
            catch { }
        }        


        #region Xbox commands

        /// <summary>
        /// Xbox was connected
        /// </summary>
        /// <param name="userId">user id</param>
        /// <param name="netId">network id</param>
        private void ConnectedXbox(string userId, string netId)
        {
            // Each of the five handlers in this region finds every bar whose Tag equals netId and
            // forwards the user id to the same-named method on its NetworkViewer; an unknown netId
            // does nothing.
            foreach (ExplorerBar bar in barCollection.Bars)
            {
                if (bar.Tag.ToString() == netId)
                {
                    ((NetworkViewer)((ExplorerBarControlHolderItem)bar.Items[0]).Control).ConnectedXbox(userId);
                }
            }
        }

        /// <summary>
        /// Someone connected to us the Xbox
        /// </summary>
        /// <param name="userId">user id</param>
        /// <param name="netId">network id</param>
        private void ClientConnectedXbox(string userId, string netId)
        {
            foreach (ExplorerBar bar in barCollection.Bars)
            {
                if (bar.Tag.ToString() == netId)
                {
                    ((NetworkViewer)((ExplorerBarControlHolderItem)bar.Items[0]).Control).ClientConnectedXbox(userId);
                }
            }
        }                
                
        /// <summary>
        /// Client was disconnected
        /// </summary>
        /// <param name="userId">user id</param>
        /// <param name="netId">network id</param>
        private void ClientDisconnectedXbox(string userId, string netId)
        {
            foreach (ExplorerBar bar in barCollection.Bars)
            {
                if (bar.Tag.ToString() == netId)
                {
                    ((NetworkViewer)((ExplorerBarControlHolderItem)bar.Items[0]).Control).ClientDisconnectedXbox(userId);
                }
            }
        }

        /// <summary>
        /// WAS Client was disconnected
        /// </summary>
        /// <param name="userId">user id</param>
        /// <param name="netId">network id</param>
        private void ClientWasDisconnectedXbox(string userId, string netId)
        {
            foreach (ExplorerBar bar in barCollection.Bars)
            {
                if (bar.Tag.ToString() == netId)
                {
                    ((NetworkViewer)((ExplorerBarControlHolderItem)bar.Items[0]).Control).ClientWasDisconnectedXbox(userId);
                }
            }
        }

        /// <summary>
        /// WAS Client was connected
        /// </summary>
        /// <param name="userId">user id</param>
        /// <param name="netId">network id</param>
        private void ClientWasConnectedXbox(string userId, string netId)
        {
            foreach (ExplorerBar bar in barCollection.Bars)
            {
                if (bar.Tag.ToString() == netId)
                {
                    ((NetworkViewer)((ExplorerBarControlHolderItem)bar.Items[0]).Control).ClientWasConnectedXbox(userId);
                }
            }
        }

        #endregion                


        #region ConnectionDriver

        /// <summary>
        /// Open the really p2p connection
        /// </summary>
        /// <param name="userId">user id</param>
        /// <param name="netId">network id</param>
        /// <param name="ip">ip of networkless user</param>
        /// <param name="result">result of network connection</param>
        private void OpenReallyConntction(string userId, string netId, string ip, int result)
        {
            // GetConn must return an entry for userId, which exists once the user's node was
            // created with a map entry. The IP is stored and the state set to ESTABLISHED.
            ReallyP2PConnMap.GetConn(userId).IP = ip;

			ReallyP2PConnMap.SetNewP2PConnState(userId, P2PCONN_STATE.ESTABLISHED);

			// Result_Proxy sets IsProxy and Result_NoProxy clears it; any other result leaves it
			// as it was.
			if (result == (int)P2P_4B_RESULT.Result_Proxy)
				ReallyP2PConnMap.GetConn(userId).IsProxy = true;
			if (result == (int)P2P_4B_RESULT.Result_NoProxy)
				ReallyP2PConnMap.GetConn(userId).IsProxy = false;
        }

		private void RejectConntction(string userId)
		{
            // A rejected driver request returns the user's real connection to INITIALIZED without
            // touching any tree.
            ReallyP2PConnMap.SetNewP2PConnState(userId, P2PCONN_STATE.INITIALIZED);
		}

        private void OfflineReallyConnection(string userId, string netId)
        {
            // Only the network with netId shows the user as STOPED and has the user's task cleared
            // and virtual state reset; the shared map entry goes back to INITIALIZED regardless.
            foreach (INetwork net in Networks)
            {
                if (net.NetID == netId) 
                { 
                    net.ChangeConnectionStatus(userId, P2PCONN_STATUS.STOPED, string.Empty); 			
                }

                foreach (IContact user in net.Contacts)
                {
                    if (user.UserID == userId && net.NetID == netId)
                    {
                        user.VirtualConn.ConnTask = P2PCONN_TASK.NONE;
                        user.VirtualConn.SetConnState(P2PCONN_STATE.INITIALIZED);    
                        
                        Utils.Utils.LeafConfiguration.Instance.ToConsole("++++++++++++++++++OfflineReallyConnection for member {0}, network {1}+++++++++++++++++++",
                                user.UserID, netId); 
                    }
                }
            }
            
			ReallyP2PConnMap.SetNewP2PConnState(userId, P2PCONN_STATE.INITIALIZED);
        }

        private void OfflineReallyConnection(string userId)
        {
            foreach (INetwork net in Networks)
            { 
                // Same reset as the overload above, applied in every network that lists the user.
                net.ChangeConnectionStatus(userId, P2PCONN_STATUS.STOPED, string.Empty);

                foreach (IContact user in net.Contacts)
                {
                    if (user.UserID == userId)
                    {
                        user.VirtualConn.ConnTask = P2PCONN_TASK.NONE;
                        user.VirtualConn.SetConnState(P2PCONN_STATE.INITIALIZED);
                        
                        Utils.Utils.LeafConfiguration.Instance.ToConsole("++++++++++++++++++OfflineReallyConnection for member {0}+++++++++++++++++++",
                                                                user.UserID);
                    }
                }
            }
			ReallyP2PConnMap.SetNewP2PConnState(userId, P2PCONN_STATE.INITIALIZED);            
        }        

        private void ErrorConnection(string userId, string netId, string error)
        {
            // The error text is queued under the truncated user id first, so the status bar can
            // show a warning when DisableProgress next calls VerifyP2PConnect; then the user is
            // marked ERROR in the named network only.
            this.AddP2PConnectErrorString(userId, error);

			foreach (INetwork net in Networks)
            {
                if (net.NetID == netId)
				{
					net.ChangeConnectionStatus(userId, P2PCONN_STATUS.ERROR, string.Empty);
				}

                foreach (IContact user in net.Contacts)
                {
					if (user.UserID == userId && net.NetID == netId)
                    {
                        user.VirtualConn.ConnTask = P2PCONN_TASK.NONE;
                        user.VirtualConn.SetConnState(P2PCONN_STATE.INITIALIZED);
                        
                        Utils.Utils.LeafConfiguration.Instance.ToConsole("++++++++++++++++++OfflineReallyConnection for member {0}, network {1}+++++++++++++++++++",
                                user.UserID, netId); 
                    }
                }                
            }
			ReallyP2PConnMap.SetNewP2PConnState(userId, P2PCONN_STATE.INITIALIZED);            
        }

        private void ErrorConnection(string userId, string error)
        {
            // Like the overload above, but marks ERROR and resets the user in every network.
            this.AddP2PConnectErrorString(userId, error);

			foreach (INetwork net in Networks)
            {	
				net.ChangeConnectionStatus(userId, P2PCONN_STATUS.ERROR, string.Empty);

                foreach (IContact user in net.Contacts)
                {
					if (user.UserID == userId)
                    {
                        user.VirtualConn.ConnTask = P2PCONN_TASK.NONE;
						user.VirtualConn.SetConnState(P2PCONN_STATE.INITIALIZED);
                        
                        Utils.Utils.LeafConfiguration.Instance.ToConsole("++++++++++++++++++ErrorConnection for member {0}+++++++++++++++++++",
                                                                user.UserID);
                    }
                }   
            }
			ReallyP2PConnMap.SetNewP2PConnState(userId, P2PCONN_STATE.INITIALIZED);
        }

        private void CloseReallyConnection(string userId)
        {
			// The displayed status depends on each network's flag: HAS_VIRTUALCONN where the
			// network is not connected, STOPED where it is. In both cases the user's task is
			// cleared and the virtual state reset.
			foreach (INetwork net in Networks)
            {	
				if (!net.P2PConnected)
				{
					net.ChangeConnectionStatus(userId, P2PCONN_STATUS.HAS_VIRTUALCONN, string.Empty);
				}
				else 
				{
					net.ChangeConnectionStatus(userId, P2PCONN_STATUS.STOPED, string.Empty);			
				}

				foreach (IContact user in net.Contacts)
                {
					if (user.UserID == userId)
                    {
                        user.VirtualConn.ConnTask = P2PCONN_TASK.NONE;
						user.VirtualConn.SetConnState(P2PCONN_STATE.INITIALIZED);
                        
                        Utils.Utils.LeafConfiguration.Instance.ToConsole("++++++++++++++++++CloseReallyConnection for member {0}+++++++++++++++++++",
                                                                user.UserID);
                    }
                }
            }
			ReallyP2PConnMap.SetNewP2PConnState(userId, P2PCONN_STATE.INITIALIZED);            
        }

        private void OpenConnection(string netId, string userId, bool IsIncomConn)
        {
            // Returns early for an unknown network; otherwise the user must be listed in that
            // network and in ReallyP2PConnMap, whose IP is shown with the INITIALIZED status.
            INetwork net = (INetwork)Networks.GetObjectById(netId);

            if (net == null) return;
            
			net.ChangeConnectionStatus(userId, P2PCONN_STATUS.INITIALIZED, ReallyP2PConnMap.GetConn(userId).IP);
			IContact node = (IContact) net.Contacts.GetObjectById(userId);
					
			// A pending CONN task is considered done once the driver reports the connection, so it
			// is cleared before the state becomes ESTABLISHED.
			if (node.VirtualConn.ConnTask == P2PCONN_TASK.CONN)
				node.VirtualConn.ConnTask = P2PCONN_TASK.NONE;
				
			node.VirtualConn.SetConnState(P2PCONN_STATE.ESTABLISHED);
			
            // For an outgoing connection, other networks that also list the user and show ERROR or
            // STOPED get their own CONN task through CheckConnectionStatus.
            if (!IsIncomConn)
            {
                foreach (INetwork curnet in Networks)
                {
                    if (curnet == net) continue;
                    CheckConnectionStatus(curnet, userId);
                }
            }   
        }

        /// <summary>
        /// Asks for a connection to one member when its status is ERROR or STOPED, and skips
        /// members missing from the network. It goes through Openp2pConnection's contact path, so
        /// the member must also be online, not pending an invite and not the placeholder.
        /// </summary>
        public void CheckConnectionStatus(INetwork net, string userId)
        {
            IContact node = (IContact)net.Contacts.GetObjectById(userId);
            if (node != null && node.UserID == userId)
            {
                if (node.VirtualConn.ConnStatus == P2PCONN_STATUS.ERROR || 
					node.VirtualConn.ConnStatus == P2PCONN_STATUS.STOPED)
                {                    			
					this.Openp2pConnection(net, node);
                }
            }
        }

        private void OfflineConnection(string userId, string netId)
        {
            // Shows the user as STOPED in the named network only and resets the user's task and
            // virtual state; unlike OfflineReallyConnection, it leaves the map entry alone.
            foreach (INetwork net in Networks)
            {
                if (net.NetID == netId)
                {
                    net.ChangeConnectionStatus(userId, P2PCONN_STATUS.STOPED, string.Empty);
                    foreach (IContact user in net.Contacts)
                    {
						if (user.UserID == userId)
                        {
                            user.VirtualConn.ConnTask = P2PCONN_TASK.NONE;
							user.VirtualConn.SetConnState(P2PCONN_STATE.INITIALIZED);
                        }
                    }
                }
            }
        }

        private void ErrorConnection(string userId)
        {
			// Stops the user only in networks flagged P2PConnected; no error text is queued and
			// the map entry is unchanged.
			foreach (INetwork net in Networks)
            {
                if (net.P2PConnected)
                {
                    net.ChangeConnectionStatus(userId, P2PCONN_STATUS.STOPED, string.Empty);
                    foreach (IContact user in net.Contacts)
                    {
                        if (user.UserID == userId)
                        {
                            user.VirtualConn.ConnTask = P2PCONN_TASK.NONE;
							user.VirtualConn.SetConnState(P2PCONN_STATE.INITIALIZED);
                        }
                    }
                }
            }
        }

        private void CloseConnection(string userId, string netId)
        {
            // The user shows HAS_VIRTUALCONN and the user's virtual state is reset; what happens
            // to the pending task depends on the task.
            foreach (INetwork net in Networks)
            {
                if (net.NetID == netId)
                {
                    net.ChangeConnectionStatus(userId, P2PCONN_STATUS.HAS_VIRTUALCONN, string.Empty);
                    foreach (IContact user in net.Contacts)
                    {
                        if (user.UserID == userId)
                        {
							user.VirtualConn.SetConnState(P2PCONN_STATE.INITIALIZED);
							// A pending CONN stays, so the connection is requested again. A
							// pending CLOSE stays only when the map reports no virtual connections
							// over this user's real connection, and becomes NONE when the count is
							// above zero; any other task is left as it was.
							if (user.VirtualConn.ConnTask == P2PCONN_TASK.CONN)
							{
								user.VirtualConn.ConnTask = P2PCONN_TASK.CONN;
							}
							else if (user.VirtualConn.ConnTask == P2PCONN_TASK.CLOSE && 
								ReallyP2PConnMap.GetConn(userId).CountVirtualP2PConn == 0)
							{
								user.VirtualConn.ConnTask = P2PCONN_TASK.CLOSE;                                
							}
							else if (user.VirtualConn.ConnTask == P2PCONN_TASK.CLOSE &&
								ReallyP2PConnMap.GetConn(userId).CountVirtualP2PConn > 0)
							{
								user.VirtualConn.ConnTask = P2PCONN_TASK.NONE;
							}
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Accepts an incoming named connection when any P2P-connected network lists the user as
        /// accepted and not offline. The map goes to COMPLETED and MainThreadManager opens the
        /// connection under the first such network's id and the member's name.
        /// </summary>
        private void P2PConnForMember(string userId, string nconn)
        {
            foreach (INetwork net in Networks)
            {
                if (net.P2PConnected)
                {
                    foreach (MemberNode node in net.Contacts)
                    {
                        if (node.UserID == userId && node.InviteStatus == (int)InviteState.Accepted && node.Status != (int)UserState.Offline)
                        {
                            // Write to console
                            Utils.Utils.LeafConfiguration.Instance.ToConsole(
                                "Connection from remote LeafClient {0}.", userId);		

							ReallyP2PConnMap.SetNewP2PConnState(userId, P2PCONN_STATE.COMPLETED);
                            ((MainForm)this.Owner).MainThreadManager.OpenNamedConn(userId, net.NetID, nconn, string.Format("{0} {1}", node.FirstName, node.LastName));
							
                            return;
                        }
                    }
                }
            }

			// With no matching network, the map still goes to COMPLETED, but the connection is
			// rejected.
			ReallyP2PConnMap.SetNewP2PConnState(userId, P2PCONN_STATE.COMPLETED);
            ((MainForm)this.Owner).MainThreadManager.RejectNamedConn(userId, null, nconn, null);
        }

        /// <summary>
        /// Same search for a close request. When no network matches, nothing is done and the map
        /// state is unchanged.
        /// </summary>
        private void P2PDisConnForMember(string userId, string nconn)
        {
            foreach (INetwork net in Networks)
            {
                if (net.P2PConnected)
                {
                    foreach (IContact node in net.Contacts)
                    {
                        if (node.UserID == userId && node.Status != (int)UserState.Offline && node.InviteStatus == (int)InviteState.Accepted)
                        {
                            // Write to console
                            Utils.Utils.LeafConfiguration.Instance.ToConsole(
                                "Disconnection from remote LeafClient {0}.", userId);

                            ReallyP2PConnMap.SetNewP2PConnState(userId, P2PCONN_STATE.COMPLETED);
                            ((MainForm)this.Owner).MainThreadManager.CloseNamedConn(userId, net.NetID, nconn, string.Format("{0} {1}", node.FirstName, node.LastName));
							
                            return;
                        }
                    }
                }
            }
        }

		/// <summary>
		/// Delivers chat text only from a member of a P2P-connected network who is accepted, online
		/// and has a virtual connection, using the first such network; messages from anyone else
		/// are dropped.
		/// </summary>
		private void ReceiveCHMessage(string userId, string message)
		{
			foreach (INetwork net in Networks)
            {
                if (net.P2PConnected)
                {
                    foreach (MemberNode node in net.Contacts)
                    {
                        if (node.UserID == userId && node.InviteStatus == (int)InviteState.Accepted && 
							node.Status != (int)UserState.Offline && node.VirtualConn.IsVirtualConn)
                        {
                            // Write to console
                            Utils.Utils.LeafConfiguration.Instance.ToConsole(
                                "Received chat-message from {0}.", userId);		
							
							// Without an IM plugin the message is dropped, but the search still
							// ends at this member.
							IIMManager ccommand =  (IIMManager) PluginManager.Instance.GetPlugin(PLUGINID.IM);

							if (ccommand != null)
							{
								// Before each message, the plugin is given the sender instance and
								// an owner node built from the local user's settings. The window
								// is opened with empty content first, and the text is then passed
								// to the receiver.
								ccommand.Chat.Sender	= Sender.GetInstance();
                                ccommand.Owner = new MemberNode(Utils.Utils.LeafConfiguration.Instance.UserSettings.Name, Utils.Utils.LeafConfiguration.Instance.UserSettings.FirstName, Utils.Utils.LeafConfiguration.Instance.UserSettings.LastName, Utils.Utils.LeafConfiguration.Instance.UserSettings.Email, (int)UserState.isConnected);

								ccommand.IMWindow.Show(new MsgContent(node, net.NetID, string.Empty), false);
					
								ccommand.Chat.Receiver.Receive(new MsgContent(node, net.NetID, message));	
							}
                            return;
                        }
                    }
                }
            }
		}

        #endregion              
        
        private void AutoConnect(string netId)
        {
			// Marks the network as auto-run and connects all its eligible members; the id is
			// expected to name a listed network.
			INetwork net = (INetwork)Networks.GetObjectById(netId);
                net.IsRanAutoConn = true;
			Openp2pConnection(net, null);
        }

		private void AddP2PConnectErrorString(string userId, string error)
		{
            // Entries stay until UIResetP2PConnError clears the queue; the status bar reflects
            // them only after VerifyP2PConnect runs.
            p2pErrors.Enqueue(StringUtils.TruncateUserID(userId), error);
		}

		private void VerifyP2PConnect()
		{
			// A non-empty queue shows the warning caption and an 11x11 warning icon. The icon's
			// presence is what lets statusBar_MouseDown arm the double-click error dialog.
			if (!p2pErrors.IsEmpty)
			{
				stbPnlState.Text = STBARCAPTION_WARNING;
				stbPnlPicture.Icon = Utils.Utils.LeafConfiguration.Instance.GetIcon(NorvaLor.Resources.Status_Bar_Warning, 11, 11);
			}
			else
			{
				stbPnlState.Text = STBARCAPTION_NORMAL;
				stbPnlPicture.Icon = null;
			}
		}

        private void SetAutoConnect(string netId, bool autoconn)
        {
            // The network named DefaultFBNetworkName is never changed. Every other network with
            // the id takes the new flag, and then the settings of all networks are saved, not just
            // the changed one.
            foreach (INetwork net in Networks)
            {
                if (net.NetID == netId && net.NetworkName != Utils.Utils.LeafConfiguration.Instance.DefaultFBNetworkName)
                {
                    net.AutoConnect = autoconn;
                }
            }

            SaveNetConfig(Networks);
        }


        private void WebConnectionLost()
        {
            // Order matters: the reset restores the normal caption and clears the icon, so the
            // warning icon and BADCONNECTION caption are set after it. Then the main toolbar
            // buttons, the host's menus and each network's toolbar are disabled.
            this.UIResetP2PConnError();

            stbPnlPicture.Icon = Utils.Utils.LeafConfiguration.Instance.GetIcon(NorvaLor.Resources.Status_Bar_Warning, 11, 11);
            stbPnlState.Text = STBARCAPTION_BADCONNECTION;
            EnableButton(false);

            foreach (NetworkViewer net in Networks)
            {
                net.EnableToolBar(false);
            }
        }

        private void WebConnectionRestore()
        {
            // Re-enables everything and clears old errors, then repeats the whole-network connect
            // for every network that was flagged connected; that connect again needs the P2P
            // manager to be Started.
            this.EnableButton(true);
            this.UIResetP2PConnError();

            foreach (NetworkViewer net in Networks)
            {
                net.EnableToolBar(true);

                //Try to connect again
                if (net.P2PConnected)
                    this.Openp2pConnection(net, null);
            }
        }

        /// <summary>
        /// Toggles the two toolbar buttons and sends UISetEnableMenuAndToolStrip with the same
        /// value to the host form's Update, so its menu and tool strip follow.
        /// </summary>
        private void EnableButton (bool enable)
        {
			tlbBtnMember.Enabled  = enable;
			tlbBtnNetwork.Enabled = enable;
            UIEventArgs arg = new UIEventArgs((int)EventMessages.UISetEnableMenuAndToolStrip);
            arg.hash["Enable"] = enable;
            ((MainForm)Owner).Update(arg);
        }

        /// <summary>
        /// Empties the error queue and returns the status bar to the normal caption with no icon;
        /// without an icon, mouse-downs on the status bar no longer arm the error dialog.
        /// </summary>
        private void UIResetP2PConnError()
        {
            Utils.Utils.LeafConfiguration.Instance.ToConsole("Resetting p2p errors manager...");

            this.p2pErrors.Clear();

            stbPnlPicture.Icon = null;
            stbPnlState.Text = STBARCAPTION_NORMAL;

            Utils.Utils.LeafConfiguration.Instance.ToConsole("Resetted p2p errors manager.");
        }

        /// <summary>
        /// Load UI network information from HDD
        /// </summary>
        /// <param name="net">Network object</param>
        private void LoadNetConfig(INetwork net)
        {
            // Reads NetConfig.xml from LocalUserSettings and applies, through FromXml, every
            // Network element whose NetId attribute equals the network's id. When several match,
            // each is applied in file order, so the last one wins.
            string path = Path.Combine(Utils.Utils.LeafConfiguration.Instance.UserSettings.LocalUserSettings,
                "NetConfig.xml");

            if (!StringUtils.IsEmpty(Utils.Utils.LeafConfiguration.Instance.UserSettings.LocalUserSettings) &&
                Directory.Exists(Utils.Utils.LeafConfiguration.Instance.UserSettings.LocalUserSettings))
            {
                XmlDocument document = new XmlDocument();
                // With no resolver, external entities and DTDs referenced by the file are not
                // fetched while parsing.
                document.XmlResolver = null;

                try
                {
                    // A missing file makes File.Open throw. That, any parse error, and a Network
                    // element without NetId all end in the catch and are only logged, leaving the
                    // network's defaults.
                    using (FileStream fileStr = File.Open(path, FileMode.Open))
                    {
                        // A zero-length file is treated as no settings rather than as a parse
                        // error.
                        if (fileStr.Length == 0)
                            return;

                        document.Load(fileStr);

                        XmlNodeList nodes = document.GetElementsByTagName("Network");

                        foreach (XmlNode node in nodes)
                        {
                            if (node.Attributes["NetId"].InnerText.Equals(net.NetID))
                            {
                                net.FromXml(node.OuterXml);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Utils.Utils.LeafConfiguration.Instance.ToConsole("The function LoadNetConfig throw exception: {0}", ex.Message);
                }

            }
        }

        /// <summary>
        /// Save UI network information on HDD
        /// </summary>
        /// <param name="nets">collection of network objects</param>
        private void SaveNetConfig(ReadOnlyNetworkCollection nets)
        {
            // Rewrites NetConfig.xml as a Config root holding one fragment from each network's
            // ToXml, in bar order; nothing is written when LocalUserSettings is empty or missing.
            string path = Path.Combine(Utils.Utils.LeafConfiguration.Instance.UserSettings.LocalUserSettings,
                "NetConfig.xml");

            if (!StringUtils.IsEmpty(Utils.Utils.LeafConfiguration.Instance.UserSettings.LocalUserSettings) &&
                Directory.Exists(Utils.Utils.LeafConfiguration.Instance.UserSettings.LocalUserSettings))
            {
                XmlDocument document = new XmlDocument();
                XmlTextWriter writer = null;

                try
                {
                    XmlDeclaration xmldecl = document.CreateXmlDeclaration("1.0", "utf-8", null);
                    document.AppendChild(xmldecl);

                    XmlElement root = document.CreateElement("Config");

                    foreach (INetwork net in nets)
                    {
                        XmlDocumentFragment fragment = document.CreateDocumentFragment();
                        // Each ToXml result is parsed as a fragment, so it must be well-formed
                        // XML. An exception here happens before the writer exists, and the old
                        // file is left as it was.
                        fragment.InnerXml = net.ToXml();
                        root.AppendChild(fragment);
                    }

                    document.AppendChild(root);

                    // The writer opens the file only after the whole document is built, and it is
                    // closed in finally even when writing fails.
                    writer = new XmlTextWriter(path, null);
                    writer.Formatting = Formatting.Indented;
                    document.WriteContentTo(writer);
                }
                catch (Exception ex)
                {
                    Utils.Utils.LeafConfiguration.Instance.ToConsole("The function SaveNetConfig throws exception: {0}", ex.Message);
                }
                finally
                {
                    if (writer != null)
                        writer.Close();
                }
            }
        }

        #endregion

        #region Events

        private void statusBar_DoubleClick(object sender, EventArgs e)
        {
            // Acts only when the preceding mouse-down hit the icon area; the flag is cleared
            // first, so each armed double-click opens at most one dialog.
            if (this.IsValidMouseClick)
            {
                //Sets false for next double click
                this.IsValidMouseClick = false;

                RallaLix.Model.utils.UI.SafetyWindowShower<ConnectionErrorForm> msgDlg = new RallaLix.Model.utils.UI.SafetyWindowShower<ConnectionErrorForm>();
                
                // Queued errors are shown with their markers and full text. An empty queue with
                // the icon showing means the warning came from WebConnectionLost, so the web
                // connection message is shown instead; the errors are cleared afterwards either
                // way.
                if (!this.P2PErrors.IsEmpty)
                {
                    msgDlg.Show(this.Owner, RallaLix.Model.utils.UI.TypeIcon.Info, Settings.Default.CONNECTION_ERROR_CAPTION, string.Format(Settings.Default.P2P_CONNECTION_ERROR_EXT, this.P2PErrors.ToStringMarkers()), P2PErrors.ToString());
                }
                else
                {
                    msgDlg.Show(this.Owner, RallaLix.Model.utils.UI.TypeIcon.Info, Settings.Default.CONNECTION_ERROR_CAPTION, Settings.Default.WEB_CONNECTION_ERROR);
                }

                this.UIResetP2PConnError();
            }
        }

        private void statusBar_MouseDown(object sender, MouseEventArgs e)
        {
            // Arms the double-click only when an icon is shown and the press lies in
            // mouseClickRec; a press elsewhere leaves any earlier arming in place.
            if (this.stbPnlPicture.Icon != null && this.mouseClickRec.Contains(e.X, e.Y))
            {
                this.IsValidMouseClick = true;
            }
        }

		private void tlbMain_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			// Buttons are told apart by the Tag strings set in InitializeComponent, not by their
			// captions.
			if (e.Button.Tag.ToString().Equals("tlbBtnMember"))
			{
                AddRemoveMemberDlg();
			}

			if (e.Button.Tag.ToString().Equals("tlbBtnNetwork"))
			{
                CreateNetworkDlg();
			}
		}

        private void barCollection_BarClick(object sender, ExplorerBarClickEventArgs args)
        {
            // Right clicks only: the clicked bar becomes selectedBar, and the menu is adjusted to
            // it before it is shown.
            if (args.Button.Equals(MouseButtons.Right))
            {
                acclExplorerBar bar = (acclExplorerBar)sender;
                args.Bar.Focused = true;

                selectedBar = args.Bar;

                if (selectedBar.State == ExplorerBarState.Collapsed)
                {
                    // Item 0 toggles between opening and closing the bar according to its current
                    // state; the indices depend on the order given in contMenu's AddRange.
                    this.contMenu.MenuItems[0].Text = "O&pen network";
                }
                else
                {
                    this.contMenu.MenuItems[0].Text = "C&lose network";
                }

				// Item 4 reads Disconnect for a connected network and Connect otherwise.
				// miCon_Connect_Click dispatches on exactly these texts, so both places must
				// change together.
				if (((NetworkViewer)((ExplorerBarControlHolderItem)this.selectedBar.Items[0]).Control).P2PConnected == true)
				{
					this.contMenu.MenuItems[4].Text = "D&isconnect";
				}
				if (((NetworkViewer)((ExplorerBarControlHolderItem)this.selectedBar.Items[0]).Control).P2PConnected == false)
				{
					this.contMenu.MenuItems[4].Text = "C&onnect";
				}
				
				// Only the network owner may delete it; everyone else may only leave it.
				if (((NetworkViewer)((ExplorerBarControlHolderItem)this.selectedBar.Items[0]).Control).NetworkOwner.Equals(Utils.Utils.LeafConfiguration.Instance.UserSettings.Name))
                {
                    this.miCon_DeleteNet.Enabled = true;
                    this.miCon_LeaveNetwork.Enabled = false;
                }
                else 
                {
                    this.miCon_DeleteNet.Enabled = false;
                    this.miCon_LeaveNetwork.Enabled = true;
                }
                        
                contMenu.Show(bar, args.Location);
            }
        }

        private void miCon_OpenNet_Click(object sender, EventArgs e)
        {
            // Toggles the bar chosen by the last right click and then forgets it.
            if (this.selectedBar.State == ExplorerBarState.Collapsed)
            {
                this.selectedBar.State = ExplorerBarState.Expanded;
            }
            else
            {
                this.selectedBar.State = ExplorerBarState.Collapsed;
            }

            this.selectedBar = null;
        }

        private void miCon_DeleteNet_Click(object sender, EventArgs e)
        {
            // Note: for network owner only
            RallaLix.Model.utils.UI.SafetyWindowShower<QuestionForm> msgDlg = new RallaLix.Model.utils.UI.SafetyWindowShower<QuestionForm>();
            // After a Yes, a delete request with the bar's Tag converted to int is queued on
            // MainThreadManager; the bar itself is not removed here.
            if (msgDlg.Show(Owner, RallaLix.Model.utils.UI.TypeIcon.Question, Settings.Default.DEFAULT_CAPTION,
                String.Format(Settings.Default.DELETE_NETWORK_QUESTION, this.selectedBar.Text)).DialogResult == DialogResult.Yes)
            {
                LocalDeleteNetworkNotification command = new LocalDeleteNetworkNotification();
                command.network = System.Convert.ToInt32(this.selectedBar.Tag);
                command.username = Utils.Utils.LeafConfiguration.Instance.UserSettings.Name;
                ((MainForm)Owner).MainThreadManager.AddMessage(command);
            }
        }

        private void miCon_Connect_Click(object sender, EventArgs e)
        {
            MenuItem mn = (MenuItem)sender;

            // The action is chosen from the menu item's current text. Connect asks nothing, while
            // disconnect asks for confirmation because IsQuestion is true.
            INetwork net = (INetwork)((ExplorerBarControlHolderItem)this.selectedBar.Items[0]).Control;

            if (mn.Text.Equals("C&onnect"))
            {
                p2pConnect(net, true, true);
            }

            if (mn.Text.Equals("D&isconnect"))
            {
                p2pConnect(net, false, true);
            }

            this.selectedBar = null;
        }

        private void miCon_LeaveNetwork_Click(object sender, EventArgs e)
        {
            RallaLix.Model.utils.UI.SafetyWindowShower<QuestionForm> msgDlg = new RallaLix.Model.utils.UI.SafetyWindowShower<QuestionForm>();
            // After a Yes, a delete-member request for the local user name in the selected network
            // is queued; the tree is not changed here.
            DialogResult res = msgDlg.Show(Owner, RallaLix.Model.utils.UI.TypeIcon.Info,
                Settings.Default.DEFAULT_CAPTION,
                String.Format(Settings.Default.DELETE_MEMBER_QUESTION, this.selectedBar.Text)).DialogResult;

            if (res == DialogResult.Yes)
            {
                LocalDeleteMemberNotification command = new LocalDeleteMemberNotification();
                command.network = System.Convert.ToInt32(this.selectedBar.Tag);
                command.username = Utils.Utils.LeafConfiguration.Instance.UserSettings.Name;
                ((MainForm)Owner).MainThreadManager.AddMessage(command);
            }
        }
        #endregion

        #endregion

        #region Interface's members

        #region IData members

        public void EnableProgress()
        {
            // Runs through InvokeHelper.Invoke on this control; it disables the buttons and host
            // menus, then shows and starts the marquee bar. The delegate returns null because the
            // invoker type returns a value.
            InvokeHelper.Invoke(this, new DalvaViaMethodInvoker(delegate
            {
                //Disables buttons
                this.EnableButton(false);

                this.progBarConnect.EnableTimer = this.progBarConnect.Visible = true;

                return null;
            }));
        }

        public void DisableProgress()
        {
            // The reverse of EnableProgress, plus VerifyP2PConnect, so errors queued while the
            // operation ran show in the status bar once it ends.
            InvokeHelper.Invoke(this, new DalvaViaMethodInvoker(delegate
            {
                //Enables buttons
                this.EnableButton(true);

                this.progBarConnect.EnableTimer = this.progBarConnect.Visible = false;

                //Verify p2p connection state
                VerifyP2PConnect();

                return null;
            }));
        }

        #endregion

        #region IMainPanel members

        public ReadOnlyNetworkCollection Networks
        {
            // Builds a new collection from the bars on every read, so each loop over it sees a
            // snapshot and each access costs a full scan of the bars.
            get { return this.GetNetworks(); }
        }

        public ReadOnlyNetworkCollection FBNetworks
        {
            // Filtered snapshot built by GetFBNetworks.
            get { return this.GetFBNetworks(); }
        }

        public bool VerefyConnection (string IP)
        {
            // True when any network has a contact with this IP, as found by GetObjectByIP.
            foreach (INetwork net in Networks)
            {
                if (net.Contacts.GetObjectByIP(IP) != null)
                    return true;
            }
            return false;
        }

        public IContact LookUpMember(string userID)
        {
            string NetID = String.Empty;
            // Status -1 means any status; the out network id is discarded.
            return this.InnerLookUpMember(userID, -1, out NetID);
        }

        public IContact LookUpMember(string userID, int status, out string NetID)
        {
            // Searches all networks; see InnerLookUpMember for the meaning of -1 and for what
            // NetID holds when nothing matches.
            return this.InnerLookUpMember(userID, status, out NetID);
        }

        public IContact LookUpMemberForNetwork(string userID, string netID)
        {
            return this.InnerLookUpMemberForNetwork(userID, netID);
        }        

        public INetwork LookUpNetwork(string netID)
        {
            return this.InnerLookUpNetwork(netID);
        }

      

        #endregion

        #region - Private Members -
        
        private NetworkCollection GetNetworks()
        {
            // Holds the Bars collection's SyncRoot monitor while copying, so other code locking
            // the same object waits, and PulseAll wakes any waiting thread before release.
            // Exceptions are swallowed, so a failing bar yields a list that ends before it instead
            // of an error.
            NetworkCollection ret = new NetworkCollection();

            try
            {
                Monitor.Enter(barCollection.Bars.SyncRoot);

                foreach (ExplorerBar bar in barCollection.Bars)
                {
                    INetwork currentNet = (INetwork)((ExplorerBarControlHolderItem)bar.Items[0]).Control;
                    ret.Add(currentNet);
                }
            }
            catch
            {
            }
            finally
            {
                Monitor.PulseAll(barCollection.Bars.SyncRoot);
                Monitor.Exit(barCollection.Bars.SyncRoot);
            }
            
            return ret;
        }

        private NetworkCollection GetFBNetworks()
        {
            // Same locked copy, but it keeps only networks whose full name is "My " followed by
            // DefaultFBNetworkName; every name checked is logged.
            NetworkCollection ret = new NetworkCollection();
            
            try
            {
                Monitor.Enter(barCollection.Bars.SyncRoot);

                foreach (ExplorerBar bar in barCollection.Bars)
                {
                    INetwork currentNet = (INetwork)((ExplorerBarControlHolderItem)bar.Items[0]).Control;
                    Utils.Utils.LeafConfiguration.Instance.ToConsole("FBNetwork name = {0}", currentNet.FullNetworkName);

                    if (currentNet.FullNetworkName == string.Format("My {0}", Utils.Utils.LeafConfiguration.Instance.DefaultFBNetworkName))
                        ret.Add(currentNet);
                }
            }
            catch
            {
            }
            finally
            {
                Monitor.PulseAll(barCollection.Bars.SyncRoot);
                Monitor.Exit(barCollection.Bars.SyncRoot);
            }
            
            return ret;
        }

        /// <summary>
        /// Look up for member in network
        /// </summary>
        /// <param name="userID">user id</param>
        /// <param name="netID">network id</param>
        /// <returns>defined member; null - if nothing</returns>
        private IContact InnerLookUpMemberForNetwork(string userID, string netID)
        {
            //Finds the network
            foreach (INetwork net in Networks)
            {
                // Returns a new MemberNode built from the first match, with id, names, e-mail and
                // status but no invite status, rather than the node in the tree.
                if (net.NetID == netID)
                {
                    //Finds the user in the network
                    foreach (IContact user in net.Contacts)
                    {
                        if (user.UserID == userID)
                        {
                            return new MemberNode(user.UserID, user.FirstName, user.LastName, user.Email, user.Status);
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Look up for member in all networks ('status' - special parameter)
        /// </summary>
        /// <param name="userID">user id</param>
        /// <param name="status">user online/offline state</param>
        /// <returns>defined member; null - if nothing</returns>
        private IContact InnerLookUpMember(string userID, int status, out string NetID)
        {
            //Searches in all networks
            NetID = string.Empty;
            // Returns a new MemberNode for the first contact with the id whose status equals
            // status, or with any status when status is -1. NetID is set for each contact scanned,
            // so on a hit it names the match's network; with no hit it names the last network that
            // has contacts, or stays empty.
            foreach (INetwork net in Networks)
            {
                foreach (IContact user in net.Contacts)
                {
					NetID = net.NetID;

					if (user.UserID == userID && status == user.Status && status != -1)
					{
						return new MemberNode(user.UserID,	user.FirstName,
												user.LastName,	user.Email, user.Status, user.InviteStatus);
					}

					if (user.UserID == userID	&& status == -1)
					{
						return new MemberNode(user.UserID,	user.FirstName,
												user.LastName,	user.Email, user.Status, user.InviteStatus);
					}

                }
            }
            
            return null;
        }

        private INetwork InnerLookUpNetwork(string netID)
        {
            // Returns the network object itself from the snapshot, the first one whose id matches,
            // or null.
            foreach (INetwork net in Networks)
            {
                if (net.NetID == netID)
                {
                    return net;
                }
            }
            return null;
        }

		public void LogStateChanged()
		{
            // In Application mode it enables the buttons, starts the plugins and applies routing
            // rules with the firewall option. In StartUp mode it stops the plugins, removes the
            // rules, clears errors and resets IsShortCuted; other modes do nothing.
            if (((MainForm)Owner).DISPLAY_MODE == DISPLAY_MODE.Application)
			{	
				this.EnableButton(true);
                // Each external call has its own empty catch, so one failure does not skip the
                // steps after it.
                try
                {
                    LeafClientApp.PluginManager.Start();
                }
                catch { }

                try
                {
                    LeafClientApp.P2PManager.P2PClient.ApplyRouteRules(LeafClientApp.Options.EnableFireWall);
                }
                catch { }
			}
            else if (((MainForm)Owner).DISPLAY_MODE == DISPLAY_MODE.StartUp)
			{
                try
                {
                    LeafClientApp.PluginManager.Stop();
                }
                catch { }

                Utils.Utils.LeafConfiguration.Instance.ToConsole("Deleting route rules...");

                try
                {
                    LeafClientApp.P2PManager.P2PClient.ApplyRouteRules(false);
                }
                catch { }

                Utils.Utils.LeafConfiguration.Instance.ToConsole("Deleted route rules.");

                this.UIResetP2PConnError();
                this.IsShortCuted = false;
            }
		}
		
		public void p2pConnect(INetwork network, bool IsConnect, bool IsQuestion)
		{			
			// Connect goes straight to the whole-network connect. Disconnect closes only after a
			// Yes, or at once when IsQuestion is false.
			if (IsConnect)
			{
				this.Openp2pConnection(network, null);
			}
           
			if (!IsConnect)
			{
                DialogResult result = DialogResult.Yes;

                if (IsQuestion)
                {
                    RallaLix.Model.utils.UI.SafetyWindowShower<QuestionForm> msgDlg = new RallaLix.Model.utils.UI.SafetyWindowShower<QuestionForm>();
                    result = msgDlg.Show(Owner, RallaLix.Model.utils.UI.TypeIcon.Question, Settings.Default.DEFAULT_CAPTION, string.Format(Settings.Default.DISCONNECT_NETWORK_QUESTION, network.NetworkName)).DialogResult;
                }

                if (result == DialogResult.Yes)
                {
                    this.Closep2pConnection(network);
                }
			}
            
            // The error queue and the status bar are reset in every case, including a declined
            // disconnect.
            this.UIResetP2PConnError();
		}

        /// <summary>
        /// Shows the Add/Remove member's dialog window
        /// </summary>
        public void AddRemoveMemberDlg()
        {
            // Dialogs get the current Networks snapshot and open modally over the host form.
            UserForm addUser = new UserForm(TypeWindow.AddRemUser, string.Empty, Networks);
            addUser.ShowDialog(this.Owner);
        }

        /// <summary>
        /// Shows the create network dialog window.
        /// </summary>
        public void CreateNetworkDlg()
        {            
            UserForm createNet = new UserForm(TypeWindow.CreateNet, string.Empty, Networks);
            createNet.ShowDialog(this.Owner);
        }

        /// <summary>
        /// Reserved for the delete network dialog window; does nothing.
        /// </summary>
        public void DeleteNetworkDlg()
        {
        }

        /// <summary>
        /// Shows the network properties dialog window
        /// </summary>
        /// <param name="net">network</param>
        public void NetworkPropertiesDlg(INetwork net)
        {
            // The property dialog is opened for the network's id with the same kind of snapshot.
            UserForm netProperty = new UserForm(TypeWindow.Property, net.NetID, Networks);
            netProperty.ShowDialog(this.Owner);
        }
		#endregion

		#endregion

        #region Interface's properties

        public System.Windows.Forms.Form Owner
        {
            // The setter lets the host be replaced after construction; the MainForm casts
            // throughout the class read it at call time.
            get { return this.owner; }
			set {this.owner = value;}
		}

		public LeafQueue<string, string> P2PErrors
		{
			// Read by statusBar_DoubleClick to build the error dialog from the same queue the
			// status bar uses.
			get {return this.p2pErrors;}
		}

        #endregion
	}
}
