/*
 * Tracks which users have an XBox share opened on which network and drives opening and closing
 * through an IXboxRuleManager. Each record is keyed by user and network id, and also stores the
 * direction and the share object so a later close can reach the same share in the same direction.
 * Both SetRule overloads run under a lock on the list: a disabled user's records are dropped, a
 * present record with the flag off is closed and removed, and a missing record with the flag on is
 * added and opened. ClearRules drops a user's records and closes that user's XBox shares in both
 * directions.
 */
using System;
using System.Collections;

using ObdaRa.Utils;
using RallaLix.Model;
using RallaLix.Model.Collection;

namespace Leaf.RouteRuleManager
{
	public class XBOXRule : IDisposable
	{
		#region Members
		/// <summary>
		/// Disposed together with this object in Dispose.
		/// </summary>
		protected IXboxRuleManager xboxRuleManager = null;

		protected ArrayList ListRules = new ArrayList();
		#endregion
		#region Constructors
		public XBOXRule( IXboxRuleManager xboxRuleManager )
		{
			this.xboxRuleManager = xboxRuleManager;
		}
		#endregion
		#region Destructors
		~XBOXRule()
		{
			Dispose();
		}

		public void Dispose()
		{
			ListRules.Clear();
			// Disposing here also disposes the shared rule manager, so it must not be reused
			// afterwards.
			xboxRuleManager.Dispose();
		}
		#endregion
		#region XBOXRuleManager Members
		public virtual void SetRule( string userId, bool xboxRule, bool InDirection, IShareBase share )
		{
			lock( ListRules.SyncRoot )
			{
				if( xboxRuleManager.Disabled( userId ) )
				{
					// Records are dropped without calling CloseShare, and the return skips the add
					// and remove branches.
					this.RemoveRule( userId );
					LeafBaseConfiguration.Instance.ToConsole( "Clearing the XBOXSHARE rules  for {0}................", userId );
					return;
				}
				// Lookup ignores direction, so a user has at most one record per network whichever
				// direction it was opened in.
				UserRule rule = GetRule( userId, share.NetId );
				if( rule != null && !xboxRule )
				{
					LeafBaseConfiguration.Instance.ToConsole( "Removing of the XBOXSHARE rules  for {0}, network {1}......................", 
						userId, share.NetId );
					// Closes with the direction and share saved when the record was added, not the
					// values passed in now.
					if( (bool)rule.Param2 )
					{
						xboxRuleManager.CloseShare( userId, (IShareBase)rule.Param3, true );
					}
					else
					{
						xboxRuleManager.CloseShare( userId, (IShareBase)rule.Param3, false );
					}
					RemoveRule( userId, share.NetId );
					LeafBaseConfiguration.Instance.ToConsole( "Removed of the XBOXSHARE rules  for {0}, network {1}......................", 
						userId, share.NetId );
				}
				else if( rule == null )
				{
					if( xboxRule )
					{
						LeafBaseConfiguration.Instance.ToConsole( "Adding of the XBOXSHARE rules  for {0}, network {1}......................", 
							userId, share.NetId );
						// Stored as network id, direction and share, which the close branch above
						// reads back as Param, Param2 and Param3.
						ListRules.Add( new UserRule( userId, share.NetId, InDirection, share ) );
						xboxRuleManager.OpenShare( userId, share, InDirection );
						LeafBaseConfiguration.Instance.ToConsole( "Added of the XBOXSHARE rules  for {0}, network {1}.......................", 
							userId, share.NetId );
					}
				}

			}

		}

		/// <summary>
		/// Same flow as the overload above, but the record is keyed by the given netId instead of
		/// share.NetId.
		/// </summary>
		public virtual void SetRule( string userId, string netId, bool xboxRule, bool InDirection, IShareBase share )
		{
			lock( ListRules.SyncRoot )
			{
				if( xboxRuleManager.Disabled( userId ) )
				{
					this.RemoveRule( userId );
					LeafBaseConfiguration.Instance.ToConsole( "Clearing the XBOXSHARE rules  for {0}................", userId );
					return;
				}
				UserRule rule = GetRule( userId, netId );
				if( rule != null && !xboxRule )
				{
					LeafBaseConfiguration.Instance.ToConsole( "Removing of the XBOXSHARE rules  for {0}, network {1}......................", 
						userId, netId );
					if( (bool)rule.Param2 )
					{
						xboxRuleManager.CloseShare( userId, (IShareBase)rule.Param3, true );
					}
					else
					{
						xboxRuleManager.CloseShare( userId, (IShareBase)rule.Param3, false );
					}
					RemoveRule( userId, netId );
					LeafBaseConfiguration.Instance.ToConsole( "Removed of the XBOXSHARE rules  for {0}, network {1}......................", 
						userId, netId );
				}
				else if( rule == null )
				{
					if( xboxRule )
					{
						LeafBaseConfiguration.Instance.ToConsole( "Adding of the XBOXSHARE rules  for {0}, network {1}......................", 
							userId, netId );
						ListRules.Add( new UserRule( userId, netId, InDirection, share ) );
						xboxRuleManager.OpenShare( userId, share, InDirection );
						LeafBaseConfiguration.Instance.ToConsole( "Added of the XBOXSHARE rules  for {0}, network {1}.......................", 
							userId, netId );
					}
				}

			}

		}

		public virtual ArrayList GetUserList( string netId )
		{
			ArrayList list = new ArrayList();
			foreach( UserRule rule in ListRules )
			{
				// SetRule stores at most one record per user and network, so a user appears once
				// per call.
				if( (string)rule.Param == netId )
					list.Add( rule.UserId );
			}
			return list;
		}

		public virtual void ClearRules( string Id, ShareCollection sharecoll )
		{
			// Records go first; closing below follows share contacts rather than records, so it
			// covers shares with no record.
			this.RemoveRule(Id);
			foreach( IShareBase share in sharecoll )
			{
				// Only XBox shares that list this user as a contact are closed, in both
				// directions, since the opening direction is not known here.
				if( share.ShareType == ShareTypes.XBoxShare )
				{
					foreach( string usrId in share.Contacts )
					{
						if( usrId == Id )
						{
							xboxRuleManager.CloseShare( usrId, share, true ); 
							xboxRuleManager.CloseShare( usrId, share, false );
						}
					}
				}
			}
		}

		protected virtual UserRule GetRule( string userId, string netId )
		{
			foreach( UserRule rule in ListRules )
			{
				if( rule.UserId == userId &&
					(string)rule.Param == netId )
					return rule;
			}
			return null;

		}

		protected virtual void RemoveRule( string userId, string netId )
		{
			UserRule deleterule = null;
			foreach( UserRule rule in ListRules )
			{
				if( rule.UserId == userId &&
					(string)rule.Param == netId )
					deleterule = rule;
			}
			if( deleterule != null )
			{
				ListRules.Remove( deleterule );
			}
		}

		protected virtual void RemoveRule( string userId )
		{
			ArrayList RulesToRemove = new ArrayList();
			foreach( UserRule rule in ListRules )
			{
				if( rule.UserId == userId )
					RulesToRemove.Add( rule );
			}
			foreach( UserRule rule in RulesToRemove )
				ListRules.Remove( rule );
		}

		#endregion
	}
}
