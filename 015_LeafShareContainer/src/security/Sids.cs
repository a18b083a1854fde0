using System.Security.Principal;

namespace Leaf.Security
{
	/// <summary>
	/// A well-known Windows account.
	/// </summary>
	public sealed class Sid
	{
		private SecurityIdentifier sid;

		public Sid(WellKnownSidType type)
		{
			sid = new SecurityIdentifier(type, null);
		}

		/// <summary>
		/// The account's name as roles are checked, e.g. "BUILTIN\Administrators".
		/// </summary>
		public string CanonicalName
		{
			get { return sid.Translate(typeof(NTAccount)).Value; }
		}
	}

	/// <summary>
	/// The accounts that may run the program (SCManager.VerifyCurrentUserAccount).
	/// </summary>
	public abstract class Sids
	{
		public static readonly Sid Admins = new Sid(WellKnownSidType.BuiltinAdministratorsSid);

		public static readonly Sid Service = new Sid(WellKnownSidType.ServiceSid);

		public static readonly Sid System = new Sid(WellKnownSidType.LocalSystemSid);
	}
}
