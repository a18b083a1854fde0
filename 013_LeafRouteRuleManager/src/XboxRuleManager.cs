/*
 * Carries out XBox share requests for XBOXRule by looking up the plugin named XBox and calling its
 * open and close methods for a user. Direction picks the plugin call: inbound uses OpenShare and
 * CloseShare, outbound OpenToShare and CloseToShare. Disabled reports whether the P2P client has
 * an IP for the user.
 */
using Leaf.RouteRuleManager;
using p2pclient;
using LeafPluginManager.p2p;
using LeafPluginManager.p2p.Plugin;

namespace Leaf.RouteRuleManager
{
	public class XboxRuleManager : IXboxRuleManager
	{
		#region Members
		private P2PClientManager p2pManager = null;

		private PluginManager plgnManager = null;
		/// <summary>
		/// Cached on first successful lookup by GetXBoxPlugin.
		/// </summary>
		private Plugin plugin = null;
		#endregion
		#region Constructors
		public XboxRuleManager( P2PClientManager p2pManager, PluginManager plgnManager )
		{
			this.p2pManager = p2pManager;
			this.plgnManager = plgnManager;
		}
		#endregion
		#region Destructors
		~XboxRuleManager()
		{
			Dispose();
		}

		public void Dispose()
		{
			p2pManager = null;
			plgnManager = null;
		}
		#endregion
		#region IXboxRuleManager Members

		public bool Disabled( string userId )
		{
			// GetIp may be called twice, and any exception it throws reaches the caller.
			return ( p2pManager == null || p2pManager.GetIp( userId ) == string.Empty || p2pManager.GetIp( userId ) == null );
		}

		public void OpenShare( string userId, RallaLix.Model.IShareBase share, bool InDirection )
		{
			try
			{
				if( GetXBoxPlugin() != null )
				{
					if( InDirection )
					{
						// The share is cast to the plugin's Share type; another IShareBase type
						// throws and the empty catch below swallows it.
						GetXBoxPlugin().OpenShare( (MivoRia.p2p.Share.Share)share, userId );		
					}
					else
					{
						GetXBoxPlugin().OpenToShare( (MivoRia.p2p.Share.Share)share, userId );						
					}
				}
			}
			catch
			{				
			}
		}

		public void CloseShare( string userId, RallaLix.Model.IShareBase share, bool InDirection )
		{
			try
			{
				if( GetXBoxPlugin() != null )
				{
					if( InDirection )
					{
						GetXBoxPlugin().CloseShare( (MivoRia.p2p.Share.Share)share, userId );		
					}
					else
					{
						GetXBoxPlugin().CloseToShare( (MivoRia.p2p.Share.Share)share, userId );						
					}
				}
			}
			catch
			{				
			}
		}

		private LeafPluginManager.p2p.Plugin.Plugin GetXBoxPlugin()
		{
			// A null result is not cached, so the lookup repeats on each call until the plugin
			// exists.
			if( plugin == null )
				plugin = plgnManager.getPluginByName("XBox");
			return plugin;
		}
		#endregion
	}
}
