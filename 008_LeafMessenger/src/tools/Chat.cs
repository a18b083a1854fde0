/*
 * Routes messages between the transport and the window layer. The shared Receiver hands decoded
 * text to Receive, which forwards it to the manager's window manager. The Sender is supplied from
 * outside.
 */
using LeafMessenger;
using RallaLix.Model;
using RallaLix.Model.plugin.IM;

namespace LeafMessenger.tools
{
	/// <summary>
	/// Instant chat service.
	/// </summary>
	public class Chat : IIMChat
	{
		private IMManager manager;
		private ISender sender;
		private IReceiver receiver;
		
		public Chat( IMManager manager )
		{
			this.manager = manager;
			this.receiver = LeafMessenger.tools.Receiver.GetInstance( this );
		}

		#region IIMChat Members

		public ISender Sender
		{
			get
			{
				return this.sender;
			}
			set
			{
				// Only the first non-null assignment takes effect; later sets are ignored.
				if( this.sender == null )
				{
					this.sender = value;
				}
			}
		}

		public IReceiver Receiver
		{
            get
            {
                return receiver;
            }
            set
            {
                receiver = value;
            }
        }

		#endregion
		
		public void Receive( IContact contact, string message )
		{
			((tools.IMWindow)manager.IMWindow).Receive( contact, message );
		}
	}
}
