/*
 * Builds the tree nodes for a contact list: a MemberNode is one contact, and its child ShareNodes
 * stand for services such as shared files, remote desktop, VPN and game server, each told apart by
 * its Id. Each MemberNode owns a VirtualP2PConn that tracks a connection flag and a pending task.
 * Changing that flag or task moves counters on the ReallyP2PConnMap entry with the same user id,
 * so that entry must exist first. Captions double as state: the VPN and game nodes count as
 * switched on while their text differs from the "Connect" caption. Enabling or disabling a member
 * restyles its text, colour and image, and disabling also disables its share children.
 */
namespace LeafClient.ui.controls
{
	using System;
	using System.Text;
	using System.Windows.Forms;
	using System.Drawing;
	using System.Runtime.Serialization;

    using RallaLix.Model;
    using RallaLix.Model.utils;

    /// <summary>
    /// Captions for the VPN share node. IsCheckedVPNNode compares the node text with X_on, and
    /// DisableNode resets the text to X_on, so changing these strings changes how that state is
    /// read.
    /// </summary>
    public abstract class VPNTEXTSTATE
    {
        public static string X_on { get { return "Connect to computer"; } }
        public static string X_off { get { return "Disconnect from computer"; } }
    }

	/// <summary>
	/// The same caption-as-state scheme for the game server node, which IsCheckedXBOXNode reads.
	/// </summary>
	public abstract class GAMETEXTSTATE
	{
		public static string X_on { get { return "Connect to game server"; } }
		public static string X_off { get { return "Disconnect from game server"; } }
	}

	public abstract class VNCTEXTSTATE
	{
		public static string X_on { get { return "Open Remote Desktop"; } }

	}

	public abstract class FILETEXTSTATE
	{
		public static string X_on { get { return "View shared files"; } }
	}

    /// <summary>
    /// A contact in the tree. Status 0 means not joined and 1 means joined, and InviteStatus 1
    /// shows the e-mail instead of the name (see OnChangedStatus). The constructors assign fields
    /// directly, so the caption is not restyled until Status is set through its property or an
    /// Enable or Disable method runs.
    /// </summary>
    [Serializable]
	public class MemberNode : TreeNode, IContact, ISerializable, IDisposable, IBaseNode
	{
		private string userID = string.Empty;
		private string alias = string.Empty;
		private string firstName = string.Empty;
		private string lastName = string.Empty;
		private string eml = string.Empty;
		private int sts = 1;
		private int invsts = 0;
        private IVirtualP2PConn virtualConn;
        private string ip = string.Empty;
        private bool enableNode = false;
		private bool isConnected = false;
        private IRDCSettings vncSettings;
		
        public MemberNode(string nodeId, string text, int unselected, int selected)
			: base( text, unselected, selected)
		{
			userID = nodeId;
			virtualConn = new VirtualP2PConn( userID );
		}
        
		public MemberNode(IContact contact, string text, int unselected, int selected)
			: base(text, unselected, selected)
		{
			userID = contact.UserID;
			firstName = contact.FirstName;
			lastName = contact.LastName;
			eml = contact.Email;
			sts = contact.Status;
			invsts = contact.InviteStatus;
			virtualConn = new VirtualP2PConn( userID );
		}

		public MemberNode(string userid, string fname, string lname, string email, int? status)
		{
			userID = userid;
			firstName = fname;
			lastName = lname;
			eml = email;
			// A null status becomes 0, the not-joined value.
			sts = status ?? default( int );
			virtualConn = new VirtualP2PConn( userID );
		}

		public MemberNode(string userid, string fname, string lname, string email, int status, int inviteStatus)
		{
			userID = userid;
			firstName = fname;
			lastName = lname;
			eml = email;
			sts = status;
			invsts = inviteStatus;
			virtualConn = new VirtualP2PConn( userID );
		}
        
		public MemberNode(CalmeTrovc.Contact contact, int status)
		{
			userID = contact.username;
			firstName = contact.fname;
			lastName = contact.lname;
			eml = contact.email;
			sts = status;
			invsts = Convert.ToInt32(contact.userStatus);
			virtualConn = new VirtualP2PConn( userID );
		}

		/// <summary>
		/// Rebuilds the contact fields written by GetObjectData. The TreeNode text and images are
		/// not restored here.
		/// </summary>
		protected MemberNode(SerializationInfo info, StreamingContext context)
		{
			userID = info.GetString( "UserID" );
			firstName = info.GetString("FirstName");
			lastName = info.GetString("LastName");
			eml = info.GetString("Email");
			sts = info.GetInt32( "Status" );
			invsts = info.GetInt32("InviteStatus");
			// Deserialization reads VirtualConn back; only its IsVirtualConn flag and user id
			// are stored.
			virtualConn = (VirtualP2PConn)info.GetValue("VirtualConn", typeof(VirtualP2PConn));
		}

		public string UserID
		{
			get { return userID; }
			set
			{
				userID = value;
			}
		}

		public string FirstName
		{
			get { return firstName; }
			set
			{
				firstName = value;
			}
		}

		public string LastName
		{
			get { return lastName; }
			set
			{
				lastName = value;
			}
		}

		public string FullName
		{
			get
			{
				return string.Format("{0} {1}", firstName, lastName);
			}
		}

		public string Email
		{
			get { return eml; }
			set
			{
				eml = value;
			}
		}

		/// <summary>
		/// Setting the status always restyles the caption and colour through OnChangedStatus, even
		/// when the value is unchanged.
		/// </summary>
		public int Status
		{
			get { return sts; }
			set
			{
				sts = value;
				OnChangedStatus();
			}
		}

		public int InviteStatus
		{
			get { return invsts; }
			set { invsts = value; }
		}

        public IVirtualP2PConn VirtualConn
        {
            get { return virtualConn; }
        }

		public string IP
		{
			get { return ip; }
			set { ip = value; }
		}

		/// <summary>
		/// Return true if is connected P2P
		/// </summary>
		public bool IsConnected
		{
			// Reads the flag from the VirtualP2PConn and caches it in isConnected, so a value
			// written through the setter is replaced on the next read.
			get { return isConnected = virtualConn.IsVirtualConn; }
			set { isConnected = value; }
		}

		public IRDCSettings RDCSettings
		{
			get { return vncSettings; }
			set { vncSettings = value; }
		}

		public IBaseNode Parent
		{
			get
			{
				return (IBaseNode)base.Parent;
			}

			set
			{
			}
		}

		public string Alias
		{
			get { return alias; }
			set
			{
				alias = value;
			}
		}

		public string GetFriendlyName()
		{
			return FullName;
		}

		/// <summary>
		/// check if id has been enabled.
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		public bool IsEnabledChildeNode(string id)
		{
			// Returns the enabled flag of the first share child with this id, or false when no
			// child has it.
			foreach (TreeNode childe in Nodes)
			{
				if (childe is ShareNode && ((ShareNode)childe).Id == id)
				{
					return((ShareNode)childe).EnabledNode;
				}
			}

			return false;
		}

		public bool IsCheckedVPNNode()
		{
		    foreach (TreeNode childe in Nodes)
		    {
		        // True once the VPN child's caption differs from the connect caption, that is,
		        // after it was switched to the disconnect text. False when there is no VPN child.
		        if (childe is ShareNode && ((ShareNode) childe).Id == ObdaRa.Utils.DEFAULTID.WMedia)
		        {
		            if (childe.Text == VPNTEXTSTATE.X_on) return false;
		            return true;
		        }
		    }

			return false;
		}

		public bool IsCheckedXBOXNode()
		{
			foreach (TreeNode childe in Nodes)
			{
				if (childe is ShareNode && ((ShareNode)childe).Id == ObdaRa.Utils.DEFAULTID.XBox)
				{
					if (childe.Text == GAMETEXTSTATE.X_on) return false;
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// enable or disable the child share nodes with the given id
		/// </summary>
		public void EnableShare(bool enable, string shareId)
		{
            // Every share child with a matching id is updated, not only the first one.
            foreach( TreeNode childe in Nodes )
            {
                if( childe is ShareNode && ((ShareNode)childe).Id == shareId )
                {
					((ShareNode)childe).EnabledNode = enable;
                }
            }
		}
        
		public void EnableShare(bool enable, string shareId, string caption)
		{
            foreach( TreeNode childe in Nodes )
            {
                if( childe is ShareNode && ((ShareNode)childe).Id == shareId )
                {
					((ShareNode)childe).EnabledNode = enable;
					// The caption is applied only when disabling. This lets DisableNode put the
					// VPN and game nodes back to their "Connect" captions, which IsCheckedVPNNode
					// and IsCheckedXBOXNode then read as off.
					if (enable == false)
					{
						childe.Text = caption;
					}
                }
            }
		}

		public void EnableNode()
		{
			EnabledNode = true;
			ImageIndex = SelectedImageIndex = 1;
			// GetConn returns null for a user never added to ReallyP2PConnMap, so the user must be
			// registered before this call. Proxy connections use image 13 instead of 1.
			if (ReallyP2PConnMap.GetConn(UserID).IsProxy)
			{
				ImageIndex = SelectedImageIndex = 13;
			}
			ForeColor = SystemColors.ControlText;
			
			// The caption ends with the stored address in brackets, after first and last name.
			Text = String.Format("{0} {1} [{2}]", FirstName, LastName, IP);
		}

		public void DisableNode( P2PCONN_STATUS status )
		{
            // Not-joined contacts (Status 0) are left untouched and keep the red styling from
            // OnChangedStatus.
            if (Status == 0) return;
			Collapse();
			EnabledNode = false;
			ImageIndex = SelectedImageIndex = 2;
			ForeColor = Color.LightGray;


            // The delete and remove statuses mark the caption "[offline]", and other statuses show
            // the bare name. Both paths store the status on the connection.
            if( status == P2PCONN_STATUS.ForDelete || status == P2PCONN_STATUS.ForRemove )
			{
				Text = String.Format("{0} {1} [{2}]", FirstName, LastName, "offline");
			    virtualConn.ConnStatus = status;
			}
			else
			{
				Text = String.Format( "{0} {1}", FirstName, LastName);
			    virtualConn.ConnStatus = status;
			}
            
			// Disabling the member also disables its file, remote desktop, VPN and game children.
			EnableShare(false, ObdaRa.Utils.DEFAULTID.File);

			EnableShare(false, ObdaRa.Utils.DEFAULTID.RDC);
			EnableShare(false, ObdaRa.Utils.DEFAULTID.WMedia, VPNTEXTSTATE.X_on);
			EnableShare(false, ObdaRa.Utils.DEFAULTID.XBox, GAMETEXTSTATE.X_on);
			
			return;
		}

		public void ChangeUserId( IContact contact)
		{
			Collapse();
			UserID = contact.UserID;
			FirstName = contact.FirstName;
			LastName = contact.LastName;
			Email = contact.Email;
			// Setting Status runs OnChangedStatus while the old InviteStatus is still in place.
			// The caption and colour set at the end of this method replace whatever it chose.
			Status = contact.Status;
			InviteStatus = contact.InviteStatus;
			// A fresh connection object starts with the flag off, the Enable task and no trying
			// count.
			virtualConn = new VirtualP2PConn( contact.UserID);			
			EnabledNode = false;
			ImageIndex = SelectedImageIndex = 2;
			ForeColor = Color.Red;
			Text = String.Format( "{0} {1} (not joined)", FirstName, LastName );
		}

		/// <summary>
		/// Picks the caption from Status and invsts. For example, Status 1, invsts 0 and the
		/// connection flag off give the bare name in light grey. invsts 1 is checked last and
		/// overrides both branches with the e-mail in purple. Any other combination leaves the text
		/// and colour as they were.
		/// </summary>
		private void OnChangedStatus()
		{
			if( Status == 0 && invsts == 0 )
			{
				Text = String.Format( "{0} {1} (not joined)", FirstName, LastName );
				ForeColor = Color.Red;
			}
			else if( Status == 1 && invsts == 0 )
			{
				Text = String.Format( "{0} {1}", FirstName, LastName);
				if(virtualConn.IsVirtualConn)
					ForeColor = SystemColors.ControlText;
				else
					ForeColor = Color.LightGray;

			}
			if( invsts == 1 )
			{               
                Text = Email;
				ForeColor = Color.Purple;
			}
		}

		public Color FontColor
		{
			get{ return ForeColor; }
			set
			{
				ForeColor = value;
			}
		}
        
		public bool EnabledNode
		{
			get { return enableNode; }
			set 
			{
				enableNode = value;
			}
		}

		/// <summary>
		/// Returns the first share child whose id is the file id, or null. XBoxNode and VPNNode
		/// below do the same for their ids.
		/// </summary>
		public ShareNode FileShareNode
		{
			get
			{
				foreach(TreeNode childe in Nodes)
				{
                    if( childe is ShareNode && ((ShareNode)childe).Id == ObdaRa.Utils.DEFAULTID.File )
					{
                        return (ShareNode)childe;
					}
				}
				return null;
			}
		}

		public ShareNode XBoxNode
		{
			get
			{
				foreach (TreeNode childe in Nodes)
				{
					if (childe is ShareNode && ((ShareNode)childe).Id == ObdaRa.Utils.DEFAULTID.XBox)
					{
						return (ShareNode)childe;
					}
				}
				return null;
			}
		}

		public ShareNode VPNNode
		{
			get
			{
				foreach (TreeNode childe in Nodes)
				{
					if (childe is ShareNode && ((ShareNode)childe).Id == ObdaRa.Utils.DEFAULTID.WMedia)
					{
                        return (ShareNode)childe;
					}
				}
				return null;
			}
		}
		/// <summary>
		/// Writes the contact fields, the VirtualP2PConn (serialized through its own GetObjectData)
		/// and the current connection flag as read through IsConnected.
		/// </summary>
		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand, SerializationFormatter = true)]
		public void GetObjectData( SerializationInfo info, StreamingContext context )
		{
			info.AddValue( "UserID", UserID );
			info.AddValue("FirstName", FirstName);
			info.AddValue("LastName", LastName);
			info.AddValue("Email", Email);
			info.AddValue("Status", Status.ToString() );
			info.AddValue("InviteStatus", InviteStatus.ToString());
            info.AddValue("VirtualConn", VirtualConn, typeof(VirtualP2PConn));
			info.AddValue("IsConnected", IsConnected);
 		}

		#region IBaseNode Members


		string IBaseNode.Text
		{
			get
			{
				return Text;
			}
			set
			{
				Text = value;
			}
		}

		#endregion

		#region IDisposable Members

		public void Dispose()
		{
		}

		#endregion

	}

	//class for P2P conn status for the each user
    [Serializable] 
    public class VirtualP2PConn : IVirtualP2PConn, ISerializable
    {
        /// <summary>
        /// This is the per-node view of a peer connection. userId keys the shared ReallyP2PConnMap
        /// entry whose counters this object moves.
        /// </summary>
        private string userId = string.Empty;
		private bool isVrtConn = false;
		private P2PCONN_TASK connTask = P2PCONN_TASK.Enable;
		/// <summary>
		/// checkSumm is 1 while this object has added one to CountTryingP2PConn and not yet taken
		/// it back, so each object adds at most one.
		/// </summary>
		private int checkSumm = 0;
		private P2PCONN_STATE connState = P2PCONN_STATE.Disconnected;
		private P2PCONN_STATUS connStatus = P2PCONN_STATUS.NoDelete;

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand, SerializationFormatter = true)]
        public void GetObjectData( SerializationInfo info, StreamingContext context )
        {
            // Only the flag, as a string, and the user id are written; the task and states are not kept.
            info.AddValue( "IsVirtualConn", IsVirtualConn.ToString() );
            info.AddValue( "UserId", userId );
        }

        public VirtualP2PConn( string userId )
        {
            this.userId = userId;
        }

        /// <summary>
        /// Sets the flag field directly rather than through the IsVirtualConn setter, so restoring
        /// does not move the shared counter. The user id is found by scanning the entries, and
        /// stays empty when none is present.
        /// </summary>
        protected VirtualP2PConn( SerializationInfo info, StreamingContext context)
        {
                isVrtConn = info.GetBoolean("IsVirtualConn");
                foreach (SerializationEntry entry in info)
                {
                    if (entry.Name == "UserId" && entry.Value != null)
                    {
                        userId = (string)entry.Value;
                    }
                }
        }

		public P2PCONN_STATUS ConnStatus
		{
			get { return connStatus; }
			set 
			{
				if (connStatus != value)
				{
					connStatus = value;
				}
			}
		}

        public bool IsVirtualConn
        {
            get { return isVrtConn; }
            set 
            {
                // Only a real change moves CountVirtualP2PConn. False to true adds one, true to
                // false removes one, and repeating the same value changes nothing. The user's
                // ReallyP2PConnMap entry must exist for either change.
                if (isVrtConn != value && value == true)
                {
                    ReallyP2PConnMap.GetConn(userId).CountVirtualP2PConn += 1;
                }
                else if( isVrtConn != value && value == false )
                {
                    ReallyP2PConnMap.GetConn(userId).CountVirtualP2PConn -= 1;
                }

                isVrtConn = value;
            }
        }

		public P2PCONN_STATE ConnState
		{
			get { return connState; }
			set { connState = value; }
		}

		/// <summary>
		/// Connected and Disconnected also set the flag, which updates the shared count. Other
		/// states only change connState, as the plain ConnState setter does.
		/// </summary>
		public void SetConnState(P2PCONN_STATE connstate)
		{
			if (connstate == P2PCONN_STATE.Connected)
			{
				IsVirtualConn = true;
			}
			if (connstate == P2PCONN_STATE.Disconnected)
			{
				IsVirtualConn = false;
			}
			connState = connstate;
		}

		public P2PCONN_TASK ConnTask
		{
			get { return connTask; }
			set
			{
				// Example trace starting from Enable: WaitingForConnect adds one (checkSumm 1),
				// then WaitingForDisconnect takes it back (0). WaitingForConnect again adds one,
				// and Enable from there takes it back. Any other transition only stores the new
				// task.
				if (value == P2PCONN_TASK.WaitingForConnect && connTask == P2PCONN_TASK.Enable && checkSumm == 0)    //increment only one
				{
					ReallyP2PConnMap.GetConn(userId).CountTryingP2PConn += 1;
					checkSumm = 1;
				}
				else if (value == P2PCONN_TASK.WaitingForConnect && connTask == P2PCONN_TASK.WaitingForDisconnect && checkSumm == 0)    //increment only one
				{
					ReallyP2PConnMap.GetConn(userId).CountTryingP2PConn += 1;
					checkSumm = 1;
				}
				else if (value == P2PCONN_TASK.WaitingForDisconnect && connTask == P2PCONN_TASK.WaitingForConnect && checkSumm == 1)  //mutually eliminate
				{
					ReallyP2PConnMap.GetConn(userId).CountTryingP2PConn -= 1;
					checkSumm = 0;
				}
				else if (value == P2PCONN_TASK.Enable && connTask == P2PCONN_TASK.WaitingForConnect && checkSumm == 1)    //mutually eliminate
				{
					ReallyP2PConnMap.GetConn(userId).CountTryingP2PConn -= 1;
					checkSumm = 0;
				}

				connTask = value;
			}
		}
    }

	//this is a second node used for share files and shrink
	[Serializable] 
	public class ShareNode : TreeNode, IDisposable, IBaseNode
	{   
		/// <summary>
		/// enable tracks the shown state. A new share node starts disabled but keeps the image
		/// indices passed to its constructor until EnabledNode is set.
		/// </summary>
		private bool enable = false;
		private int baseIndex = 0;
		/// <summary>
		/// This is the offset from the base image to the enabled icon. A node built with selected
		/// index 3 shows image 7 when enabled and image 3 when disabled.
		/// </summary>
		private int iconIndex = 4;
	    
		//type of this node, describe what is content. For example, file or rdc share 
		string id = string.Empty;

		public ShareNode(string text, int unselected, int selected, string id) 
			: base(text, unselected, selected)
		{
			this.id = id;
			// The selected index, not the unselected one, becomes the base for both image indices.
			baseIndex = selected;
		}

		public string Id
		{
			get { return id; }
			set
			{
				id = value;
			}
		}

		private void EnableIndex(bool enable)
		{
			if( enable )
			{
                SelectedImageIndex = baseIndex + iconIndex;
                ImageIndex = baseIndex + iconIndex;
			}
			else
			{
				SelectedImageIndex = baseIndex;
				ImageIndex = baseIndex;
			}
		}

		private void EnableText(bool enable)
		{
			if( enable )
			{
                ForeColor = SystemColors.ControlText;
			}
			else
			{
				ForeColor = Color.LightGray;
			}
		}

		#region IDisposable Members

		public void Dispose()
		{
		}

		#endregion

		#region Properties
		public Color FontColor
		{
			get{ return ForeColor; }
			set
			{
				// While the node is disabled any new colour becomes light grey, so other colours
				// only show on enabled nodes.
				if(ForeColor != value)
				{
					if( enable == false )
					{
						ForeColor = Color.LightGray;
					}
					else
					{
						ForeColor = value;
					}
				}
			}
		}
        
		public bool EnabledNode
		{
			get { return enable; }
			set 
			{
				// Images change only when the state really changes, but the text colour is
				// reapplied on every set.
				if( enable != value )
				{
					EnableIndex( value );
				}

				EnableText( value );
				enable = value;
			}
		}
		#endregion
        #region IBaseNode Interface Members

        string IBaseNode.Text
        {
            get
            {
                return Text;
            }
            set
            {
                Text = value;
            }
        }

		public IBaseNode Parent
		{
			get
			{
				return (IBaseNode)base.Parent;
			}

			set
			{
			}
		}

        #endregion
	}
}
