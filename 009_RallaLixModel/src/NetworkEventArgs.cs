/*
 * A UIEventArgs subtype whose constructor only forwards the message id; ChangeConnectionEventArgs
 * derives from it.
 */
#region Using directives

#endregion
namespace RallaLix.Model
{
	public class NetworkEventArgs : UIEventArgs 
	{
		public NetworkEventArgs (int msgID) : base(msgID) {}
	}
}
