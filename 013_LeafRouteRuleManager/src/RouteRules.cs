namespace Leaf.RouteRuleManager
{
	/// <summary>
	/// Windows file sharing: TCP and UDP rules for the SMB port.
	/// </summary>
	public class FileRouteRule : BaseRouteRuleContainer
	{
		public const int FILE_SHARING_PORT = 445;

		public FileRouteRule( IRouteRuleManager RouteRuleManager ) : base( RouteRuleManager )
		{
		}

		protected override void AddRouteRule( string userId, bool InDirection )
		{
			ruleManager.AddRouteRule( userId, FILE_SHARING_PORT, InDirection, false );
		}

		protected override void DelRouteRule( string userId, bool InDirection )
		{
			ruleManager.DelRouteRule( userId, FILE_SHARING_PORT, InDirection, false );
		}
	}

	/// <summary>
	/// The VPN share: one rule of every protocol and port.
	/// </summary>
	public class VPNRouteRule : BaseRouteRuleContainer
	{
		public VPNRouteRule( IRouteRuleManager RouteRuleManager ) : base( RouteRuleManager )
		{
		}

		protected override void AddRouteRule( string userId, bool InDirection )
		{
			ruleManager.AddRouteRule( userId, 0, InDirection, true );
		}

		protected override void DelRouteRule( string userId, bool InDirection )
		{
			ruleManager.DelRouteRule( userId, 0, InDirection, true );
		}
	}

	/// <summary>
	/// The VNC (remote desktop) share: TCP and UDP rules for the port its SetRouteRule is given
	/// (the RDC server port).
	/// </summary>
	public class VNCRouteRule : BaseRouteRuleContainer
	{
		private int port = 0;

		public VNCRouteRule( IRouteRuleManager RouteRuleManager ) : base( RouteRuleManager )
		{
		}

		public virtual void SetRouteRule( string userId, int port, string netId, bool isEnable, bool InDirection )
		{
			this.port = port;
			SetRouteRule( userId, netId, isEnable, InDirection );
		}

		protected override void AddRouteRule( string userId, bool InDirection )
		{
			ruleManager.AddRouteRule( userId, port, InDirection, false );
		}

		protected override void DelRouteRule( string userId, bool InDirection )
		{
			ruleManager.DelRouteRule( userId, port, InDirection, false );
		}
	}
}
