using System;
using System.Net;
using System.Threading;
using System.Web.Services.Protocols;
using MethodInvoker = System.Windows.Forms.MethodInvoker;

using LeafClient.CalmeTrovc;
using LeafClient.ui.controls;
using LeafModel.p2p;
using NorvaLor.Properties;
using RallaLix.Model;
using RallaLix.Model.Collection;
using Utils.Utils;

namespace LeafClient.ui.helpers
{
    /// <summary>
    /// The exchange with the datastore while a user is signed in: at sign-in the user's networks
    /// and their members become AddNetOrMember events; then, every NOTIFICATIONS_INTERVAL ms and at
    /// once after AddMessage, the queued notifications are sent and what the datastore holds for
    /// the user (what other users did, and what this user's own requests made) is fetched and
    /// posted to the main window as the events MainPanel.MPUpdate handles.
    /// </summary>
    public partial class MainThreadManager
    {
        private const int NOTIFICATIONS_INTERVAL = 1000;

        private Timer datastoreTimer;
        private string datastoreUser;
        /// <summary>
        /// Changes at each sign-in and sign-out: an event of an earlier sign-in that reaches the
        /// window's thread late is dropped.
        /// </summary>
        private int session;
        private readonly object timerSync = new object();
        /// <summary>
        /// Held by the exchange running, so that one runs at a time.
        /// </summary>
        private readonly object exchangeSync = new object();

        private void StartDatastore(string userId)
        {
            int current;
            lock (timerSync)
                current = ++session;
            try
            {
                foreach (Network net in LeafClientApp.CalmeTroervice.getNetworks(userId))
                {
                    PostNetwork(current, net.id, net.name, net.owner);
                    foreach (Contact member in net.members)
                        PostMember(current, net.id, member, null);
                }
            }
            catch (Exception ex)
            {
                LeafConfiguration.Instance.ToConsole("The networks could not be read from the datastore: {0}", ex.Message);
            }
            lock (timerSync)
            {
                if (current != session)
                    return;
                datastoreUser = userId;
                datastoreTimer = new Timer(new TimerCallback(ExchangeDatastore), null, 0, NOTIFICATIONS_INTERVAL);
            }
        }

        private void StopDatastore()
        {
            lock (timerSync)
            {
                if (datastoreTimer != null)
                    datastoreTimer.Dispose();
                datastoreTimer = null;
                datastoreUser = null;
                session++;
            }
        }

        private void WakeDatastore()
        {
            lock (timerSync)
            {
                if (datastoreTimer != null)
                    datastoreTimer.Change(0, NOTIFICATIONS_INTERVAL);
            }
        }

        /// <summary>
        /// Sends the queued notifications (one the datastore can't be reached for stays queued),
        /// then posts what the datastore holds for the user.
        /// </summary>
        private void ExchangeDatastore(object state)
        {
            if (!Monitor.TryEnter(exchangeSync))
                return;
            try
            {
                string userId;
                int current;
                lock (timerSync)
                {
                    userId = datastoreUser;
                    current = session;
                }
                CalmeTroervice service = LeafClientApp.CalmeTroervice;
                if (userId == null || service == null)
                    return;

                // Again while notifications were queued meanwhile (AddMessage found this running).
                bool queued = true;
                while (queued)
                {
                    while (true)
                    {
                        Notification message;
                        lock (messages)
                        {
                            if (messages.Count == 0)
                                break;
                            message = messages.Peek();
                        }
                        Send(service, message);
                        lock (messages)
                        {
                            if (messages.Count > 0 && messages.Peek() == message)
                                messages.Dequeue();
                        }
                    }

                    foreach (Notification notification in service.getNotifications(userId))
                        Post(current, userId, notification);
                    lock (messages)
                        queued = messages.Count > 0;
                }
            }
            catch (Exception ex)
            {
                LeafConfiguration.Instance.ToConsole("The exchange with the datastore failed: {0}", ex.Message);
            }
            finally
            {
                Monitor.Exit(exchangeSync);
            }
        }

        /// <summary>
        /// The datastore call for the notification; a call the datastore refused is logged and
        /// dropped.
        /// </summary>
        private void Send(CalmeTroervice service, Notification message)
        {
            try
            {
                NetworkNotification net = (NetworkNotification)message;
                if (message is LocalCreateNetworkNotification)
                    service.createNetwork(message.username, ((LocalCreateNetworkNotification)message).name);
                else if (message is LocalInviteMemberByEmailNotification)
                    service.inviteMemberByEmail(net.network.Value, message.username, ((NetworkMemberNotification)message).member);
                else if (message is LocalInviteMemberNotification)
                    service.inviteMember(net.network.Value, message.username, ((NetworkMemberNotification)message).member);
                else if (message is LocalAcceptNetworkNotification)
                    service.acceptNetwork(net.network.Value, message.username);
                else if (message is LocalDeclineNetworkNotification)
                    service.declineNetwork(net.network.Value, message.username);
                else if (message is LocalDeleteMemberNotification)
                    service.deleteMember(net.network.Value, message.username, ((NetworkMemberNotification)message).member ?? message.username);
                else if (message is LocalDeleteNetworkNotification)
                    service.deleteNetwork(net.network.Value, message.username);
            }
            catch (SoapException ex)
            {
                LeafConfiguration.Instance.ToConsole("{0} {1}", Settings.Default.METHODS_WEB_SERVER_ERROR_MSG, ex.Message);
            }
        }

        #region Datastore notifications to events

        /// <summary>
        /// The member as a tree node: Status is its status in the network, InviteStatus 1 for an
        /// address invited by e-mail.
        /// </summary>
        private static MemberNode Member(Contact contact)
        {
            MemberNode node = new MemberNode(contact, contact.networkStatus ?? 0);
            // The engine reaches the member at the address its client last signed in from.
            if (!string.IsNullOrEmpty(contact.ip))
                p2pclient.P2PClientManager.SetParam("peer_ip_" + contact.username, contact.ip);
            return node;
        }

        /// <summary>
        /// The event to the window, on its thread, unless the sign-in it belongs to (current) is
        /// over by then.
        /// </summary>
        private void Deliver(int current, UIEventArgs args)
        {
            MethodInvoker deliver = delegate
            {
                lock (timerSync)
                {
                    if (current != session)
                        return;
                }
                owner.Update(args);
            };
            if (owner.InvokeRequired)
                owner.BeginInvoke(deliver);
            else
                deliver();
        }

        private void PostNetwork(int current, long? network, string name, string netOwner)
        {
            NetworkEventArgs args = new NetworkEventArgs((int)LocalP2PMessages.AddNetOrMember);
            args.hash["NetID"] = network.ToString();
            args.hash["NetName"] = name;
            args.hash["NetOwner"] = netOwner;
            Deliver(current, args);
        }

        /// <summary>
        /// messageType null: a member listed, with no notice for the user.
        /// </summary>
        private void PostMember(int current, long? network, Contact contact, object messageType)
        {
            ContactEventArgs args = new ContactEventArgs((int)LocalP2PMessages.AddNetOrMember);
            args.hash["User"] = Member(contact);
            args.hash["NetID"] = network.ToString();
            if (messageType != null)
                args.hash["MESSAGE_TYPE"] = messageType;
            Deliver(current, args);
        }

        /// <summary>
        /// An invitation becomes DoInvite; a member added, its status changed, a member gone (the
        /// user itself: the network gone) and a network deleted become AddNetOrMember,
        /// ChangeStatus and DeleteNetOrMember.
        /// </summary>
        private void Post(int current, string userId, Notification notification)
        {
            string netId = ((NetworkNotification)notification).network.ToString();
            UIEventArgs args = null;

            if (notification is InviteNetworkNotification)
            {
                InviteNetworkNotification invite = (InviteNetworkNotification)notification;
                ContactCollection contacts = new ContactCollection();
                foreach (Contact member in invite.members)
                    contacts.Add(Member(member));
                args = new UIEventArgs((int)ClientP2PMessages.DoInvite);
                args.hash["NetID"] = netId;
                args.hash["NetName"] = invite.name;
                args.hash["NetOwner"] = invite.owner;
                args.hash["Contacts"] = contacts;
            }
            else if (notification is AddNetworkMemberNotification)
            {
                AddNetworkMemberNotification added = (AddNetworkMemberNotification)notification;
                if (added.member == userId)
                {
                    PostNetwork(current, added.network, added.name, added.owner);
                    PostMember(current, added.network, added.contact, null);
                }
                else
                    PostMember(current, added.network, added.contact, P2P_4A_MESSAGE.SESSION_ADD_MEMBER);
            }
            else if (notification is UpdateMemberContactNotification)
            {
                UpdateMemberContactNotification update = (UpdateMemberContactNotification)notification;
                args = new UIEventArgs((int)LocalP2PMessages.ChangeStatus);
                args.hash["NetID"] = netId;
                args.hash["UserID"] = update.member;
                args.hash["Status"] = update.contact.networkStatus ?? 0;
                args.hash["MESSAGE_TYPE"] = P2P_4A_MESSAGE.SESSION_ADD_MEMBER;
            }
            else if (notification is DeclineNetworkInviteNotification)
            {
                DeclineNetworkInviteNotification decline = (DeclineNetworkInviteNotification)notification;
                args = new ContactEventArgs((int)LocalP2PMessages.DeleteNetOrMember);
                args.hash["UserID"] = decline.member;
                args.hash["NetID"] = netId;
                args.hash["MESSAGE_TYPE"] = P2P_4A_MESSAGE.SESSION_QUIT_INVITEE;
                args.hash["MESSAGE"] = string.Format(Settings.Default.DECLINE_MESSAGE, decline.contact.fname, decline.contact.lname);
            }
            else if (notification is DeleteNetworkMemberNotification)
            {
                DeleteNetworkMemberNotification gone = (DeleteNetworkMemberNotification)notification;
                if (gone.member == userId)
                {
                    args = new NetworkEventArgs((int)LocalP2PMessages.DeleteNetOrMember);
                    args.hash["MESSAGE_TYPE"] = P2P_4D_MESSAGE.PM_DELETE_MEMBER_FOR_LOGGEDUSER;
                }
                else
                {
                    args = new ContactEventArgs((int)LocalP2PMessages.DeleteNetOrMember);
                    args.hash["UserID"] = gone.member;
                    args.hash["MESSAGE_TYPE"] = P2P_4A_MESSAGE.SESSION_QUIT;
                }
                args.hash["NetID"] = netId;
            }
            else if (notification is DeleteNetworkNotification)
            {
                args = new NetworkEventArgs((int)LocalP2PMessages.DeleteNetOrMember);
                args.hash["NetID"] = netId;
                args.hash["MESSAGE_TYPE"] = P2P_4D_MESSAGE.PM_DELETE_NETWORK;
            }

            if (args != null)
                Deliver(current, args);
        }

        #endregion
    }
}
