using System;
using MivoRia.p2p.Share;
using p2pclient;

namespace LeafPluginManager.p2p.Plugin
{
	/// <summary>
	/// Base class of the p2p plug-ins (010 PacketRouter) that PluginManager loads from the
	/// install folder. The manager gives each one its name and the client's P2PClientManager
	/// before Init.
	/// </summary>
	public abstract class Plugin
	{
		private string name = null;
		private P2PClientManager p2pCliMgr = null;

		internal void Attach(string name, P2PClientManager p2pCliMgr)
		{
			this.name = name;
			this.p2pCliMgr = p2pCliMgr;
		}

		/// <summary>
		/// The name the plug-in is listed under in the install folder's p2pplugins.xml.
		/// </summary>
		public string Name
		{
			get { return name; }
		}

		public P2PClientManager P2PCliMgr
		{
			get { return p2pCliMgr; }
		}

		/// <param name="basePath">The install folder.</param>
		public abstract void Init(string basePath);

		public abstract void Begin();

		public abstract void End();

		public abstract void Destroy();

		/// <summary>
		/// Opens the share's traffic coming in from the peer.
		/// </summary>
		public abstract void OpenShare(Share share, string peer);

		public abstract void CloseShare(Share share, string peer);

		/// <summary>
		/// Opens the traffic going out to the peer's share.
		/// </summary>
		public abstract void OpenToShare(Share share, string peer);

		public abstract void CloseToShare(Share share, string peer);
	}
}
