/*
 * Event arguments that derive directly from UIEventArgs and set only the message id.
 */
#region Using directives

#endregion
namespace RallaLix.Model
{
	public class ContactEventArgs : UIEventArgs 
	{
		public ContactEventArgs (int msgID) : base(msgID) {}
	}
}
