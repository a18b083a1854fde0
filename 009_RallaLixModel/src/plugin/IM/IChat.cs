/*
 * Splits chat into a sender and a receiver of MsgContent, a chat holding both, a window that shows
 * messages, and an IPlugin manager linking owner, window and chat.
 */
namespace RallaLix.Model.plugin.IM {

    public interface ISender {
        void Send(MsgContent content);
    }

    public interface IReceiver {
        void Receive(MsgContent content);
    }

    public interface IIMChat {
        ISender Sender { get; set; }
        IReceiver Receiver { get; set; }
    }

    public interface IIMWindow {
        void Show(MsgContent msgContent, bool isBottom);
        void Enable(string userId, bool enablerich);
    }

    public interface IIMManager : IPlugin {
        IContactBase Owner { get; set; }
        IIMWindow IMWindow { get; }
        IIMChat Chat { get; }
    }
}
