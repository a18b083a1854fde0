/*
 * Decodes incoming message payloads from Base64-encoded UTF-8 text and passes them, with the
 * sending contact, to the chat service.
 */
using System;
using System.Text;

using RallaLix.Model;
using RallaLix.Model.plugin.IM;

namespace LeafMessenger.tools
{
	/// <summary>
	/// 接收者
	/// </summary>
	public class Receiver : IReceiver
	{
		private tools.Chat chat;/*聊天对象*/

        private static Receiver instance;

        /// <summary>
        /// The first Chat passed creates the only instance; later calls return that instance and
        /// ignore their argument.
        /// </summary>
        public static Receiver GetInstance(tools.Chat chat)
        {
            if (instance == null)
            {
                instance = new Receiver(chat);
            }
            return instance;
        }

        private Receiver(tools.Chat chat)
		{
			this.chat = chat;
		}

		#region IReceiver Members

		public void Receive( MsgContent content)
        {
            chat.Receive((IContact)content.Contact, DeserializeObject(content.Message) );
		}

        private string DeserializeObject(string data)
        {
            // Null or empty payloads become an empty string; malformed Base64 makes
            // FromBase64String throw FormatException.
            if (data == null || data.Length == 0)
                return string.Empty;
            
            return Encoding.UTF8.GetString(Convert.FromBase64String(data));
        }
		#endregion
	}
}
