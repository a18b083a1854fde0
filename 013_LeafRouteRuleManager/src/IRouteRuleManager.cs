using System;

namespace Leaf.RouteRuleManager
{
	/// <summary>
	/// Adds and removes the route rules of one port for a user (RouteRuleManager).
	/// </summary>
	public interface IRouteRuleManager : IDisposable
	{
		void AddRouteRule( string userId, int port, bool InDirection, bool isVPNRules );

		void DelRouteRule( string userId, int port, bool InDirection, bool isVPNRules );

		bool Disabled( string userId );
	}

	/// <summary>
	/// Opens and closes a user's Xbox share through the "XBox" plug-in (XboxRuleManager).
	/// </summary>
	public interface IXboxRuleManager : IDisposable
	{
		bool Disabled( string userId );

		void OpenShare( string userId, RallaLix.Model.IShareBase share, bool InDirection );

		void CloseShare( string userId, RallaLix.Model.IShareBase share, bool InDirection );
	}
}
