/*
 * Keeps one open messenger form per contact, keyed by the contact's UserID. Show opens or flashes
 * a form, Enable and Receive act on an open form, PreClose drops the entry so the next Show builds
 * a fresh form, and Send hands outgoing text to the chat's sender.
 */
using RallaLix.Model;
using RallaLix.Model.plugin.IM;
using LeafMessenger;

namespace LeafMessenger.tools
{
	/// <summary>
	/// Instant chat window manager.
	/// </summary>
	public class IMWindow : IIMWindow
	{
		private IMManager manager;
		/// <summary>
		/// Maps UserID to a MessengerForm. A missing key reads as null, which Show and Enable use
		/// to test for an open form.
		/// </summary>
		private System.Collections.Hashtable openwins = new System.Collections.Hashtable();

		public IMWindow( IMManager manager )
		{
			this.manager = manager;
		}
        
        #region IIMWindow Members

        public void Show(MsgContent msgContent,bool isBottom)
        {
            if(openwins[msgContent.Contact.UserID]==null)
            {
                openwins[msgContent.Contact.UserID] = windows.MessengerForm.Show(this, msgContent.NetId,(IContact)msgContent.Contact, (IContact)manager.Owner,isBottom);
                // New forms opened with isBottom set are not flashed; other new forms flash to
                // draw attention.
                if (!isBottom)
                {
                    RallaLix.Model.utils.Win32API.FlashWindowHelper(((windows.MessengerForm)openwins[msgContent.Contact.UserID]).Handle, true);
                }
            }
            else if (!((windows.MessengerForm)openwins[msgContent.Contact.UserID]).IsActive)
            {
                // An existing form flashes only when it is not the active window.
                RallaLix.Model.utils.Win32API.FlashWindowHelper(((windows.MessengerForm)openwins[msgContent.Contact.UserID]).Handle, true);
            }
        }

        /// <summary>
        /// 是否可以输入
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="enablerich"></param>
        public void Enable(string userId,bool enablerich) 
        {
            if (openwins[userId] != null)
            {
                ((windows.MessengerForm)openwins[userId]).EnableRichBox(enablerich);
            }
        }

        public void PreClose(string userId)
        {
            openwins.Remove(userId);
        }

        #endregion

        public void Receive(IContact contact, string content)
        {
            ((windows.MessengerForm)openwins[contact.UserID]).SetMessage(contact, content);
        }

        public void Send(IContact contact, string netId,string content)
        {
            // With no sender assigned, the message is dropped without notice.
            if (manager.Chat.Sender != null)
            {
                manager.Chat.Sender.Send(new MsgContent( contact,netId, content));
            }
        }
    }
}
