using System;
using System.Text;

using LeafShareContainer;
using RallaLix.Model.plugin.IM;

namespace LeafClient.ui.helpers
{
    /// <summary>
    /// The chat's sender: a message goes to the contact's peer (its IP) over the share protocol
    /// (SCManager, MESSAGE on TCP 6887), its text as Base64 of UTF-8, which the messenger's
    /// Receiver decodes on the other side.
    /// </summary>
    public class Sender : ISender
    {
        private static Sender instance;

        public static Sender GetInstance()
        {
            if (instance == null)
            {
                instance = new Sender();
            }
            return instance;
        }

        private Sender()
        {
        }

        public void Send(MsgContent content)
        {
            SCManager.SendMessageToChat(content.Contact.IP, content.NetId,
                Convert.ToBase64String(Encoding.UTF8.GetBytes(content.Message)));
        }
    }
}
