using RallaLix.Model;

namespace LeafShareContainer
{
	/// <summary>
	/// The share types by number (IShareBase.ShareType), as SCManager names them: the Windows
	/// Media share serves the VPN rules, the remote desktop (RDC) share the VNC rules.
	/// </summary>
	public abstract class ShareBase
	{
		public const int FILE_SHARE = TypeOfShare.File;
		public const int XBOX_SHARE = TypeOfShare.Game;
		public const int VPN_SHARE = TypeOfShare.Video;
		public const int VNC_SHARE = TypeOfShare.RDC;
	}
}
