/*
 * Network event arguments that pass a message id up through NetworkEventArgs to UIEventArgs.
 */
#region Using directives
#endregion
namespace RallaLix.Model
{
	public class ChangeConnectionEventArgs : NetworkEventArgs 
	{
		public ChangeConnectionEventArgs (int msgID) : base(msgID) {}
	}
}
