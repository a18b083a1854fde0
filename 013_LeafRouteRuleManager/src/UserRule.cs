namespace Leaf.RouteRuleManager
{
	/// <summary>
	/// One entry of a rule container: the user, the network id (Param), the direction (Param2,
	/// true = in) and, for Xbox entries, the share (Param3).
	/// </summary>
	public class UserRule
	{
		private string userId;
		private object param;
		private object param2;
		private object param3;

		public UserRule( string userId, string netId, bool InDirection )
		{
			this.userId = userId;
			this.param = netId;
			this.param2 = InDirection;
		}

		public UserRule( string userId, string netId, bool InDirection, RallaLix.Model.IShareBase share )
			: this( userId, netId, InDirection )
		{
			this.param3 = share;
		}

		public string UserId
		{
			get { return userId; }
		}

		public object Param
		{
			get { return param; }
		}

		public object Param2
		{
			get { return param2; }
		}

		public object Param3
		{
			get { return param3; }
		}
	}

	/// <summary>
	/// Share type numbers the Xbox rules compare with IShareBase.ShareType.
	/// </summary>
	public abstract class ShareTypes
	{
		public const int XBoxShare = RallaLix.Model.TypeOfShare.Game;
	}
}
