/*
 * Keeps an in-memory list of per-user route records, one per user, network id and direction, and
 * decides when the per-direction hooks fire. SetRouteRule is the entry point: under a lock on the
 * list it adds or removes a record, calls AddRouteRule when a user's first rule in a direction
 * appears and DelRouteRule when the last one goes. Both hooks are empty here, so subclasses supply
 * the routing work.
 */
using System;
using System.Collections;

using ObdaRa.Utils;

namespace Leaf.RouteRuleManager
{
	public class BaseRouteRuleContainer : IDisposable
	{
		#region Members
		/// <summary>
		/// Supplies Disabled, which SetRouteRule checks before anything else.
		/// </summary>
		protected IRouteRuleManager ruleManager = null;

		/// <summary>
		/// Holds UserRule records; the lookups read Param as the network id and Param2 as the
		/// direction.
		/// </summary>
		protected ArrayList ListRules = new ArrayList();
		#endregion
		#region Constructors
		public BaseRouteRuleContainer( IRouteRuleManager RouteRuleManager )
		{
			ruleManager = RouteRuleManager;
		}
		#endregion
		#region Destructors
		~BaseRouteRuleContainer()
		{
			this.Dispose();
		}

		public void Dispose()
		{
			ListRules.Clear();
		}
		#endregion
		#region BaseRouteRuleContainer Members
		/// <param name="InDirection">IN - true;OUT - false.</param>
		public virtual void SetRouteRule( string userId, string netId, bool isEnable, bool InDirection )
		{
			lock( ListRules.SyncRoot )
			{
				// A disabled user loses every record in both directions, and DelRouteRule is not
				// called here.
				if( ruleManager.Disabled( userId ) )
				{
					this.RemoveRule( userId );
				}
				else if ( GetRules( userId, InDirection ).Count <= 1 && !isEnable )
				{
					// With zero records this removes nothing, yet the count stays 0 and
					// DelRouteRule still runs.
					this.RemoveRule( userId, netId, InDirection );
					// Example: one IN record for net A, then disabling A empties the list, so
					// DelRouteRule(user, true) fires once.
					if( GetRules( userId, InDirection ).Count == 0 )
						DelRouteRule( userId, InDirection );
				}
				else if ( GetRules( userId, InDirection ).Count > 1 && !isEnable )
				{
					this.RemoveRule( userId, netId, InDirection );
				}
				else if ( GetRules( userId, InDirection ).Count > 0 && isEnable != false )
				{
					this.AddRule( userId, netId, InDirection );
				}
				else if ( GetRules( userId, InDirection ).Count == 0 )
				{
					// Example: enabling B with no IN records adds B and calls AddRouteRule; a
					// later enable of C takes the branch above and only adds.
					if( isEnable == true )
					{
						this.AddRule( userId, netId, InDirection );
						AddRouteRule( userId, InDirection );
					}
				}
			}

		}

		public virtual void ClearRules( string userId )
		{
			this.RemoveRule(userId);
		}

		protected virtual void AddRouteRule( string userId, bool InDirection )
		{}

		protected virtual void DelRouteRule( string userId, bool InDirection )
		{}

		protected virtual ArrayList GetRules( string userId, bool InDirection )
		{
			ArrayList rules = new ArrayList();
			foreach( UserRule rule in ListRules )
			{
				if( rule.UserId == userId &&
					(bool)rule.Param2 == InDirection )
				{
					rules.Add( rule );
				}
			}
			return rules;

		}

		/// <summary>
		/// Keeps the last match, so at most one record is removed; AddRule keeps duplicates out.
		/// </summary>
		protected virtual void RemoveRule( string userId, string netId, bool InDirection )
		{
			UserRule deleterule = null;
			foreach( UserRule rule in ListRules )
			{
				if( rule.UserId == userId &&
					(string)rule.Param == netId &&
					(bool)rule.Param2 == InDirection )
					deleterule = rule;
			}
			if( deleterule != null )
			{
				ListRules.Remove( deleterule );
			}
		}

		protected virtual void RemoveRule( string userId )
		{
			// Matches are collected first because removing from an ArrayList inside its own
			// foreach throws InvalidOperationException.
			ArrayList RulesToRemove = new ArrayList();
			foreach( UserRule rule in ListRules )
			{
				if( rule.UserId == userId )
					RulesToRemove.Add( rule );
			}
			foreach( UserRule rule in RulesToRemove )
				ListRules.Remove( rule );
		}

		protected virtual void AddRule( string userId, string netId, bool InDirection )
		{
			bool alreadyThere = false;
			foreach( UserRule rule in ListRules )
			{
				if( rule.UserId == userId &&
					(string)rule.Param == netId &&
					(bool)rule.Param2 == InDirection )
					alreadyThere = true;
			}
			if( !alreadyThere )
				ListRules.Add( new UserRule( userId, netId, InDirection ) );
		}
		#endregion
	}
}
