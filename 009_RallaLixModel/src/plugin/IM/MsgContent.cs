/*
 * Holds one message together with its contact and network id. The constructor fixes all three
 * values, null included, and the getters only read them back.
 */
namespace RallaLix.Model.plugin.IM
{
	/// <summary>
	/// Messages key-value pair
	/// </summary>
	public class MsgContent
	{
		private IContactBase contact = null;
		private string netId = string.Empty;
		private string message = string.Empty;

		public MsgContent(IContactBase contact, string netId, string message)
		{
			this.contact = contact;
			this.message = message;
			this.netId = netId;
		}

		public string Message
		{
			get { return this.message; }
		}

		public IContactBase Contact
		{
			get { return this.contact; }
		}

		public string NetId
		{
			get { return this.netId; }
		}
	}
}
