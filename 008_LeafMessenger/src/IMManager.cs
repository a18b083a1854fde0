/*
 * Acts as the instant-messaging plugin entry point. The constructor builds one window manager and
 * one chat service, and each keeps a reference back to this manager so they can reach each other
 * and the owner contact through it.
 */
using RallaLix.Model;
using RallaLix.Model.plugin;
using RallaLix.Model.plugin.IM;

namespace LeafMessenger
{
    /// <summary>
    /// IMManager 即时聊天管理类
    /// </summary>
    public class IMManager : IIMManager, IPlugin
    {
        private IContact owner;
        private tools.IMWindow windows;
		private tools.Chat chat;

        public IMManager()
        {
            this.windows = new LeafMessenger.tools.IMWindow(this);
			this.chat = new LeafMessenger.tools.Chat(this);
        }

        public void Destroy()
        {
        }

        #region IIMManager Members

        public IContactBase Owner
        {
            get
            {
                return owner;
            }
            set
            {
                // The cast throws InvalidCastException when the value is not an IContact; a null
                // value passes through.
                this.owner = (IContact)value;
            }
        }

        public IIMWindow IMWindow
        {
            get { return windows; }
        }

        public IIMChat Chat
        {
            get { return chat; }
        }

        #endregion

        #region IPlugin Members

        public string Name
        {
            get
            {
                return "IM";
            }
        }

        #endregion

    }
}
