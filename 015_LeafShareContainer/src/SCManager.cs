using System;
using System.Collections;

using RallaLix.Model;
using RallaLix.Model.Collection;
using RallaLix.Model.utils;
using RallaLix.Model.utils.UI;

using Leaf.Security;
using p2pclient;
using Leaf.RouteRuleManager;
using Leaf.System.Utils;

using NorvaLor;

using MivoRia.p2p.Share;
using LeafShareContainer.utils;
using LeafPluginManager.p2p.Plugin;

using LeafShareContainer.ui;

using ReadOnlyNetworkCollection = RallaLix.Model.Collection.ReadOnlyNetworkCollection;

using ObdaRa.Utils;

namespace LeafShareContainer
{
	/// <summary>
	/// Statis manager for global shares.
	/// </summary>
	public abstract class SCManager
	{
		#region Private members

		private static ShareManager shrManager = null;

		private static VPNRouteRule vpnRouteRule = null;
		private static FileRouteRule fileRouteRule = null;
		private static VNCRouteRule vncRouteRule = null;
        private static XBOXRule     xboxRule     = null;

		#endregion

		#region Private method

        /// <summary>
        /// Drops file shares whose folder is no longer among the network shares reported by
        /// NetApi32Helper, clearing their file routing rules first. It turns on the guest account
        /// when at least one share path still matches. Shares of other types are never removed
        /// here.
        /// </summary>
        private static void VerifyShareList()
        {
            try
            {
                if (shrManager != null)
                {
                    int empty_shares = 0;
                    ShareCollection invalid_shares = new ShareCollection();

                    Hashtable netWork_shared_resourses = NetApi32Helper.GetShareFolderList(null);

                    foreach (IShareBase share in shrManager.GetShares())
                    {
                        bool there_is_shared = false;

                        foreach (DictionaryEntry de in netWork_shared_resourses)
                        {
                            if (share.Path == ((SHARE_INFO_2)de.Value).shi2_path)
                            {
                                there_is_shared = true;
                                // This counts matches, not missing shares. One share can match
                                // several entries and count more than once, and a match from any
                                // share type leads to EnableGuest below.
                                ++empty_shares;
                            }
                        }

                        // Only a FILE_SHARE without a matching path is collected. Removal waits
                        // for the second loop, so GetShares() is not changed while it is being
                        // enumerated.
                        if (!(there_is_shared || share.ShareType != ShareBase.FILE_SHARE)) invalid_shares.Add(share);
                    }

                    foreach (Share share in invalid_shares)
                    {
                        // Each user on the access list gets its inbound file rule turned off
                        // before the share is dropped, so no rule outlives the share. This only
                        // has effect once InitializeRules has run; before that SetFileRule does
                        // nothing.
                        foreach (string user in share.Alist.Accesses)
                        {
                            SCManager.SetFileRule(user, share.NetId, false, true);
                        }

                        shrManager.RemoveShare(share);
                    }

                    invalid_shares.Clear();
                    netWork_shared_resourses.Clear();

                    if (empty_shares > 0)
                    {
                        SCManager.EnableGuest();
                    }
                }

            }
            catch (Exception ex)
            {
                // Any failure, including one from GetShareFolderList, is logged and swallowed.
                // Shares removed before it stay removed, and EnableGuest is skipped.
                ObdaRa.Utils.LeafBaseConfiguration.Instance.ToConsole("The share list verifying threw exception (Method - VerifyShareList(...): {0}", ex.Message);
            }
        }

        /// <summary>
        /// Grants network logon to the guest account. Both rights are set because a
        /// deny-network-logon right on the account overrides the allow right.
        /// </summary>
        public static void EnableGuest()
        {
            string guestName = Win32Helpers.GetGuestAccountName();

            Win32Helpers.EnableAccount(guestName, true);

            Win32Helpers.SetRemoveRight(guestName, "SeNetworkLogonRight", true);
            Win32Helpers.SetRemoveRight(guestName, "SeDenyNetworkLogonRight", false);
        }

		/// <summary>
		/// OBSOLETED
		/// </summary>
		/// <param name="sharetype">OBSOLETED</param>
		/// <returns>OBSOLETED</returns>
		public static bool VerifyShareType(int sharetype)
		{
			// Requires Initialize to have run, since shrManager is dereferenced here without a
			// null check.
			if(shrManager.HashShareTypes[sharetype.ToString()] != null)
				return true;
			return false;
		}


		/// <summary>
		/// Checks if the specified share exists .
		/// </summary>
		/// <param name="hostName">Internet host name.</param>
		/// <param name="sharePath">The share path.</param>
		/// <returns>	<b>True</b> if such share is found; <b>False</b> otherwise.</returns>
		public static bool VerifyShare(string hostName, string sharePath)
		{
			Hashtable hsData = NetApi32Helper.GetShareFolderList(hostName);

			// The path match is exact and case-sensitive, so a trailing backslash or a different
			// case gives false.
			foreach(DictionaryEntry item in hsData)
				if(((SHARE_INFO_2)item.Value).shi2_path == sharePath)
					return true;
			
			return false;
		}


		/// <summary>
		/// Checks a permision to Leaf app that is running for the current user account of the client computer.
		/// </summary>
		/// <returns><b>True</b> if the current user has Domain Admins right; <b>False</b> otherwise.</returns>
		public static bool VerifyCurrentUserAccount()
		{

            // This must come before the IsInRole calls. Without the WindowsPrincipal policy,
            // Thread.CurrentPrincipal is an unauthenticated generic principal and every role check
            // is false. The policy only applies to principals not yet created on the thread.
            AppDomain.CurrentDomain.SetPrincipalPolicy(System.Security.Principal.PrincipalPolicy.WindowsPrincipal);

			// Membership in any one of the four roles is enough.
			if(!(System.Threading.Thread.CurrentPrincipal.IsInRole(Sids.Admins.CanonicalName) ||
                 System.Threading.Thread.CurrentPrincipal.IsInRole(Sids.Service.CanonicalName) ||
				 System.Threading.Thread.CurrentPrincipal.IsInRole(Sids.System.CanonicalName) ||
				 System.Threading.Thread.CurrentPrincipal.IsInRole(System.Security.Principal.WindowsBuiltInRole.Administrator.ToString())))
				return false;

			return true;
		}
		#endregion

		#region Public methods

		/// <summary>
		/// Performs the initialization CLS components.
		/// </summary>
		/// <param name="data"></param>
        public static void Initialize(Hashtable data, Delegate callback)
		{
			// The share manager must exist before VerifyShareList, which does nothing while
			// shrManager is null. A second call replaces the previous manager.
			shrManager = new ShareManager(data, callback);
            VerifyShareList();
		}


        /// <summary>
        /// Each route rule gets its own RouteRuleManager. Until this runs, every Set*Rule and
        /// ClearRules call is a no-op, so it has to run before Initialize for the startup prune to
        /// clear file rules.
        /// </summary>
        public static void InitializeRules(P2PClientManager p2pManager, PluginManager pluginManager)
        {
            vpnRouteRule = new VPNRouteRule(new RouteRuleManager(p2pManager));
            fileRouteRule = new FileRouteRule(new RouteRuleManager(p2pManager));
            vncRouteRule = new VNCRouteRule(new RouteRuleManager(p2pManager));
            xboxRule = new XBOXRule(new XboxRuleManager(p2pManager, pluginManager));
        }

        /// <summary>
        /// Disposes each rule object that exists. The fields keep their references, so only
        /// InitializeRules puts fresh ones in place.
        /// </summary>
        public static void ClearRules()
        {
            if (vpnRouteRule != null)
                vpnRouteRule.Dispose();

            if (fileRouteRule != null)
                fileRouteRule.Dispose();

            if (vncRouteRule != null)
                vncRouteRule.Dispose();

            if (xboxRule != null)
                xboxRule.Dispose();
        }

		/// <summary>
		/// Performs the destruction of CLS components.
		/// </summary>
		public static void Destroy()
		{
            // Rules are disposed before the share manager.
            ClearRules();

			if(shrManager != null)
				shrManager.Dispose();
		}


		/// <summary>
		/// Starts the server of the shares for the incoming connection.
		/// </summary>
        public static void StartServer(Delegate callback)
		{
			if(shrManager != null)
                shrManager.StartServer(callback);
		}


		/// <summary>
		/// Stops the server of shares.
		/// </summary>
		public static void StopServer()
		{
			if(shrManager != null)
				shrManager.StopServer();
		}


		/// <summary>
		/// Calls the a modal window with the consolidated share list.
		/// </summary>
		/// <param name="oWner"> Parent.</param>
		/// <param name="network">Selected network.</param>
		/// <param name="Networks">Network list.</param>
		public static void FShareListDlg(System.Windows.Forms.Form oWner, ref RallaLix.Model.INetwork network, ReadOnlyNetworkCollection networks)
		{
            // Prunes stale file shares before the dialog opens, so the list does not show folders
            // that are no longer shared.
            VerifyShareList();
            new SafetyWindowShower<FShareList> ().Show(false, oWner, TypeIcon.folder, network, networks);
		}

		/// <summary>
		/// Calls the share editor.
		/// </summary>
		/// <param name="oWner"></param>
		/// <param name="selectShare"></param>
		/// <param name="Networks"></param>
		public static void FShareEditorDlg(System.Windows.Forms.IWin32Window oWner, string selectShare, ReadOnlyNetworkCollection Networks)
		{
            VerifyShareList();
            new SafetyWindowShower<RemoteSharing>().Show(true, oWner, TypeIcon.folder, selectShare, Networks);
		}


        /// <summary>
        /// Calls the a x-box share editor.
        /// </summary>
        /// <param name="oWner"> Parent.</param>
        /// <param name="SelectNetwork">Selected network.</param>
		public static void XBoxDlg(System.Windows.Forms.Form oWner, RallaLix.Model.INetwork SelectNetwork)
		{
            new SafetyWindowShower<XBoxWMediaEditor>().Show(false, oWner, TypeIcon.folder, SelectNetwork);

		}

        /// <summary>
        /// Calls the a modal window with the VPN routing settings.
        /// </summary>
        /// <param name="oWner"> Parent.</param>
        /// <param name="SelectNetwork">Selected network.</param>
		public static void VPNDlg(System.Windows.Forms.Form oWner, RallaLix.Model.INetwork SelectNetwork)
		{
            new SafetyWindowShower<VPNEditor>().Show(false, oWner, TypeIcon.folder, SelectNetwork);

		}

		/// <summary>
		/// The vpn window
		/// </summary>
		/// <param name="SelectNetwork"></param>
		public static void VPNDlg(RallaLix.Model.INetwork SelectNetwork)
		{
			// Runs the editor directly, without an owner window or SafetyWindowShower.
			VPNEditor.Run(SelectNetwork);
		}

		
		/// <summary>
		/// Calls the VNC share editor.
		/// </summary>
		/// <param name="oWner"></param>
		/// <param name="SelectNetwork"></param>
        public static void VNCDlg(System.Windows.Forms.Form oWner, RallaLix.Model.INetwork SelectNetwork)
		{
            new SafetyWindowShower<VNCEditor>().Show(false, oWner, TypeIcon.folder, SelectNetwork);
		}


		/// <summary>
		/// Notifies share manger that opening the list of current shares for the recent member of the Network.
		/// </summary>
		/// <param name="netId">Network identifier</param>
		public static void AddOpeningConnToNetwork(RallaLix.Model.INetworkBase netId)
		{
			// ShareManager returns the same field as shrManager. Every forwarding call below is
			// skipped silently before Initialize.
			if(ShareManager != null)
				ShareManager.AddNetwork(netId);
		}


		/// <summary>
		/// Notifies the share manager that the client recently was left the selected network.
		/// </summary>
		/// <param name="netId">Network where Leaf member is located</param>
		public static void RemoveOpeningConnToNetwork(RallaLix.Model.INetworkBase netId)
		{
			if(ShareManager != null)
				ShareManager.RemoveNetwork(netId);
		}

		/// <summary>
		/// Return a list of shares, provided by the requested member of the network.
		/// </summary>
		/// <param name="userId">Finger print of user whose shares the <b>ShareManager</b> should return.</param>
		/// <param name="netId">Network identification string.</param>
		/// <returns>List of shares.</returns>
		public static ShareCollection GetRemoteShares(string userId, string netId)
		{
			if(shrManager != null)
                return shrManager.GetRemoteShares(userId, netId);
		
            // Never null; callers get an empty collection before Initialize.
            return new ShareCollection();
		}
		/// <summary>
		/// Gets the selected by the type a list of share from the client's share library.
		/// </summary>
		/// <param name="netId">Network identification string.</param>
		/// <param name="type">The type of shares</param>
		/// <returns>The list of shares.</returns>
		public static ShareCollection GetLocalShare(string netId, int type)
		{
			if(shrManager != null)
				return ShareManager.GetShares(netId, type);

			return new ShareCollection();
		}


		/// <summary>
		/// Gets the all list of shares from the selected network.
		/// </summary>
		/// <param name="NetId">Network identification string.</param>
		/// <returns>The list of shares.</returns>
		public static ShareCollection GetLocalShare(string NetId)
		{
			if(shrManager != null)
				return ShareManager.GetShares(NetId);

			return new ShareCollection();
		}


		/// <summary>
		/// Initiate the remote share downloading from the selected host.
		/// </summary>
		/// <param name="ip">Host IP address.</param>
		/// <param name="netId">Network identification string.</param>
		public static void InitilizeRemoteShare(string ip, string netId)
		{
			if(ShareManager != null)
				shrManager.BeginInitilizeData(ip, netId);
		}


		/// <summary>
		/// Sends to the selected user the notification.
		/// </summary>
		/// <param name="host">The host name.</param>
		/// <param name="netId">Network identification string.</param>
		public static void SendNotification(string host, string netId)
		{
			if(ShareManager != null)
				shrManager.SendNotification(host, netId);
		}


		/// <summary>
		/// Creates the connection to the network.
		/// </summary>
		/// <param name="hostname">The host name.</param>
		/// <param name="netId">Network identification string.</param>
		public static void ConnectToNetwork(string hostname, string netId)
		{	
			if(ShareManager != null)
				ShareManager.ConnectToNetwork(hostname, netId);
			
		}

		/// <summary>
		/// Closes the connection to the network.
		/// </summary>
		/// <param name="hostname">The host name.</param>
		/// <param name="netId">Network identification string.</param>
		public static void DisconnectFromNetwork(string hostname, string netId)
		{
			if(ShareManager != null)
				ShareManager.DisconnectFromNetwork(hostname, netId);
			
		}


		/// <summary>
		/// Creates a connection to Chat.
		/// </summary>
		/// <param name="hostName">The host name.</param>
		public static void InitilizeConnection(string hostName)
		{
			if(ShareManager != null)
				ShareManager.InitilizeConnection(hostName);
		}


		/// <summary>
		/// Closes the connection to the chat.
		/// </summary>
		/// <param name="hostName">The host name.</param>
		public static void CloseConnection(string hostName)
		{
			if(ShareManager != null)
				ShareManager.CloseConnection(hostName);
		}


		/// <summary>
		/// Sends the message to the selected member of the network.
		/// </summary>
		/// <param name="hostName">The host name.</param>
		/// <param name="netId">Network identification string.</param>
		/// <param name="message">The text of the message.</param>
		public static void SendMessageToChat(string hostName, string netId, string message)
		{
			if(ShareManager != null)
				ShareManager.SendMessageToChat(hostName, netId, message);
		}


		/// <summary>
		/// Returns the manager's answer. When the manager is missing or throws, callers get a
		/// two-element array of null strings.
		/// </summary>
		public static string[] GetGameInfo(string userid)
		{
            try
            {
                if (ShareManager != null)
                    return ShareManager.GetGameInfo(userid);
            }
            catch { }

			return new string[2];
		}


		public static void XboxConnect(string hostname, string netId)
		{
			if(ShareManager != null)
				ShareManager.ConnectToXbox(hostname, netId);
		}


		public static void XboxDisconnect(string hostname, string netId)
		{
			if(ShareManager != null)
				ShareManager.DisconnectFromXbox(hostname, netId);
		}


		public static void NotifyFromXbox(string hostname, string netId, string member, bool isConn)
		{
			if(ShareManager != null)
				ShareManager.NotifyFromXbox(hostname, netId, member, isConn);
		}

		public static void OnRemoveNetwork(string NetId)
		{
			// Requires Initialize, since GetShares is called before the null check inside the
			// loop.
			ShareCollection collection = ShareManager.GetShares(NetId);
            
            foreach(Share share in collection)
			{
				if(ShareManager != null)
					ShareManager.RemoveShare(share);
			}
		}

		/// <summary>
		/// Sets the routing rules.
		/// </summary>
		/// <param name="Id">Remote user finger print.</param>
		public static void SetRules(string Id)
		{
			// Turns on the inbound rule for Id on every share whose Contacts list it, picking the
			// rule by share type. If Contacts holds Id twice, the rule is set twice.
			if(ShareManager != null)
			{
				foreach(IShareBase share in ShareManager.GetShares())
				{
					if(share.ShareType == ShareBase.FILE_SHARE)
					{
						foreach(string user in share.Contacts)
							if(user == Id)
                                SCManager.SetFileRule(user, share.NetId, true, true);
					}
                    if (share.ShareType == ShareBase.XBOX_SHARE)
                    {
                        foreach (string user in share.Contacts)
                            if (user == Id)
                                SCManager.SetXBoxRule(user, true, true, share);
                    }

					if(share.ShareType == ShareBase.VPN_SHARE)
					{
						foreach(string user in share.Contacts)
							if(user == Id)
								SCManager.SetVpnRule(user, share.NetId, true, true);
					}

					if(share.ShareType == ShareBase.VNC_SHARE)
					{
						foreach(string user in share.Contacts)
							if(user == Id)
								SCManager.SetVNCRule(user, ((LeafBaseRegistry)LeafBaseConfiguration.Instance.LeafRegistry).RDCServerPort, share.NetId, true, true);
					}
				}
			}
		}


		/// <summary>
		/// Clears the routing rules.
		/// </summary>
		/// <param name="Id">Remote user finger print.</param>
		public static void ClearRules(string Id)
		{
            if (vpnRouteRule != null)
                vpnRouteRule.ClearRules(Id);

            if (fileRouteRule != null)
                fileRouteRule.ClearRules(Id);

            if (vncRouteRule != null)
                vncRouteRule.ClearRules(Id);

            if (xboxRule != null)
                xboxRule.ClearRules(Id, ShareManager == null? new ShareCollection(): ShareManager.GetShares());
		}


		/// <summary>
		/// Calls the new rule ROUTE_TYPE_VPN.
		/// </summary>
		/// <param name="userId"></param>
        /// <param name="netId"></param>
		/// <param name="vpnRule"></param>
		/// <param name="InDirection"></param>
        public static void SetVpnRule(string userId, string netId, bool vpnRule, bool InDirection)
		{
			// Each Set*Rule method does nothing until InitializeRules has created its rule object.
			if(vpnRouteRule!=null)
                vpnRouteRule.SetRouteRule(userId, netId, vpnRule, InDirection);
		}


		/// <summary>
		/// Calls the new rule ROUTE_TYPE_FILE.
		/// </summary>
		/// <param name="userId"></param>
        /// <param name="netId"></param>
		/// <param name="fileRule"></param>
		/// <param name="InDirection"></param>
        public static void SetFileRule(string userId, string netId, bool fileRule, bool InDirection)
		{
			if(fileRouteRule!=null)
                fileRouteRule.SetRouteRule(userId, netId, fileRule, InDirection);
		}


		/// <summary>
		/// Calls the new rule ROUTE_TYPE_VNC.
		/// </summary>
		/// <param name="userId"></param>
		/// <param name="port"></param>
        /// <param name="netId"></param>
		/// <param name="fileRule"></param>
		/// <param name="InDirection"></param>
        public static void SetVNCRule(string userId, int port, string netId, bool fileRule, bool InDirection)
		{
			if(vncRouteRule!=null)
                vncRouteRule.SetRouteRule(userId, port, netId, fileRule, InDirection);
		}

        /// <summary>
        /// Calls the new rule ROUTE_TYPE_XBOX.
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="enabel"></param>
        /// <param name="InDirection"></param>
        /// <param name="share"></param>
        public static void SetXBoxRule(string userId, bool enabel, bool InDirection, IShareBase share)
        {
            if (xboxRule != null)
                xboxRule.SetRule(userId, enabel, InDirection, share);
        }

        /// <summary>
        /// Calls the new rule ROUTE_TYPE_XBOX.
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="netId"></param>
        /// <param name="enabel"></param>
        /// <param name="InDirection"></param>
        /// <param name="share"></param>
        public static void SetXBoxRule(string userId, string netId, bool enabel, bool InDirection, IShareBase share)
        {
            if (xboxRule != null)
                xboxRule.SetRule(userId, netId, enabel, InDirection, share);
        }

		/// <summary>
		/// Gets the list of users of the x-box rule for the network.
		/// </summary>
        public static ArrayList GetUserList(string netId)
		{
            if (xboxRule != null)
				return xboxRule.GetUserList(netId);

			// Empty list, never null, before InitializeRules.
			return new ArrayList();
		}
		#endregion

		#region Public properties

		/// <summary>
		/// Gets the ShareManager instanse.
		/// </summary>
		internal static ShareManager ShareManager
		{
			// Null until Initialize. Editor forms reach the manager through this and do not check
			// for null.
			get	{ return shrManager; }
		}

		#endregion
	}
}
