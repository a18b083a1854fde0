/*
 * Translates per-user route requests into calls on a P2PClientManager, installing or deleting
 * rules for one port in the inbound or outbound direction and logging each call to the console.
 * Both operations pick a router constant and place the peer IP by direction, then send TCP and UDP
 * rules, or a single protocol-0 rule for VPN. Disabled tells callers whether a user has a usable
 * IP; after Dispose every method behaves as if no manager exists.
 */
using System;

using p2pclient;
using ObdaRa.Utils;
using RallaLix.Model.utils;

namespace Leaf.RouteRuleManager
{
	public class RouteRuleManager : IRouteRuleManager
	{
		#region Members
		private P2PClientManager p2pManager = null;
		#endregion
		#region Constructors
		public RouteRuleManager(P2PClientManager p2pManager)
		{
			this.p2pManager = p2pManager;
		}
		#endregion
		#region Destructors
		~RouteRuleManager()
		{
			this.Dispose();
		}
		public void Dispose()
		{
			// Once null, AddRouteRule and DelRouteRule skip their work and Disabled returns true.
			p2pManager = null;
		}
		#endregion
		#region IRouteRuleManager Members
		public void AddRouteRule( string userId, int port, bool InDirection, bool isVPNRules )
		{
			try
			{
				if( p2pManager != null )
				{
					int router = -1;
					string src_ip = null;
					string dst_ip = null;
					// Inbound rules put the peer IP in the destination and leave the source null;
					// outbound rules do the reverse.
					if( InDirection )
					{
						router = P2PClientManager.ROUTER_INDIRECTION;
						dst_ip = P2PClientManager.ROUTER_PEER_IP;
					}
					else
					{
						router = P2PClientManager.ROUTER_OUTDIRECTION;
						src_ip = P2PClientManager.ROUTER_PEER_IP;
					}
					// Example: InDirection true, port 80, not VPN gives two calls with dst_ip set
					// to ROUTER_PEER_IP, src_ip null, router ROUTER_INDIRECTION, first
					// PROTOCOL_TCP and then PROTOCOL_UDP.
					if( !isVPNRules )
					{
						p2pManager.AddRouteRule(dst_ip, 0, src_ip, port, P2PClientManager.PROTOCOL_TCP, router, userId);
						LeafBaseConfiguration.Instance.ToConsole( String.Format("AddRouteRule( {0}, 0, {1}, {2}, P2PClientManager.PROTOCOL_TCP, {3}, {4} )", dst_ip, src_ip, port, router, userId) );
						p2pManager.AddRouteRule(dst_ip, 0, src_ip, port, P2PClientManager.PROTOCOL_UDP, router, userId);
						LeafBaseConfiguration.Instance.ToConsole( String.Format("AddRouteRule( {0}, 0, {1}, {2}, P2PClientManager.PROTOCOL_UDP, {3}, {4} )", dst_ip, src_ip, port, router, userId) );
					}
					else
					{
						p2pManager.AddRouteRule(dst_ip, 0, src_ip, port, 0, router, userId);
						LeafBaseConfiguration.Instance.ToConsole( String.Format("AddRouteRule( {0}, 0, {1}, {2}, 0, {3}, {4} )", dst_ip, src_ip, port, router, userId) );
					}
				}
			}
			catch( Exception ex )
			{
				// Exceptions are only logged, so a failed first call leaves the caller unaware and
				// may skip the second protocol.
				LeafBaseConfiguration.Instance.ToConsole( String.Format("When establishing of the route rules occured exception : {0}", ex.Message ) );
			}
		}

		public void DelRouteRule( string userId, int port, bool InDirection, bool isVPNRules )
		{
			try
			{
				if( p2pManager != null )
				{
					int router = -1;
					string src_ip = null;
					string dst_ip = null;
					if( InDirection )
					{
						router = P2PClientManager.ROUTER_INDIRECTION;
						dst_ip = P2PClientManager.ROUTER_PEER_IP;
					}
					else
					{
						router = P2PClientManager.ROUTER_OUTDIRECTION;
						src_ip = P2PClientManager.ROUTER_PEER_IP;
					}
					// Mirrors AddRouteRule exactly so deletes hit the same direction, peer IP
					// placement and protocols that were added.
					if( !isVPNRules )
					{
						p2pManager.DelRouteRule(dst_ip, 0, src_ip, port, P2PClientManager.PROTOCOL_TCP, router, userId);
						LeafBaseConfiguration.Instance.ToConsole( String.Format("DelRouteRule( {0}, 0, {1}, {2}, 0, {3}, {4} )", dst_ip, src_ip, port, router, userId) );
						p2pManager.DelRouteRule(dst_ip, 0, src_ip, port, P2PClientManager.PROTOCOL_UDP, router, userId);
						LeafBaseConfiguration.Instance.ToConsole( String.Format("DelRouteRule( {0}, 0, {1}, {2}, 0, {3}, {4} )", dst_ip, src_ip, port, router, userId) );
					}
					else
					{
						p2pManager.DelRouteRule(dst_ip, 0, src_ip, port, 0, router, userId);
						LeafBaseConfiguration.Instance.ToConsole( String.Format("DelRouteRule( {0}, 0, {1}, {2}, 0, {3}, {4} )", dst_ip, src_ip, port, router, userId) );
					}
				}
			}
			catch( Exception ex )
			{
				LeafBaseConfiguration.Instance.ToConsole( String.Format("When deleting of the route rules occured exception : {0}", ex.Message ) );
			}
		}

		public bool Disabled( string userId )
		{
			try
			{
				// A user counts as disabled when there is no manager or StringUtils.IsEmpty
				// reports the user's IP empty.
				return ( p2pManager == null || StringUtils.IsEmpty( p2pManager.GetIp( userId ) ) );
			}
			catch
			{
				// Any failure of the lookup is treated as disabled rather than passed on.
				return true;
			}
		}
		#endregion
	}
}
