using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Web.Services.Protocols;

using LeafClient.CalmeTrovc;
using LeafModel.p2p;
using NorvaLor.Properties;
using p2pclient;
using RallaLix.Model;
using Utils.Utils;

namespace LeafClient.ui.helpers
{
    /// <summary>
    /// The work behind the main window: signing in (MainThreadStatesExt: the user's environment,
    /// the P2P engine started with the user's name and password and the listeners, the datastore),
    /// signing out, the notifications for the datastore, the named P2P connections, and the
    /// engine's and the share manager's callbacks turned into the events the main window handles.
    /// </summary>
    public partial class MainThreadManager
    {
        private MainForm owner;
        private MainThreadStates states;
        private string errorText = string.Empty;
        private Queue<Notification> messages = new Queue<Notification>();

        // The engine calls back through these; they are kept here so they stay alive while it runs.
        private P2PListener listener;
        private P2PAdapterListener adapterListener;

        public MainThreadManager(MainForm owner)
        {
            this.owner = owner;
            listener = new P2PListener(
                new P2PListener.LicenseError(OnLicenseError),
                new P2PListener.NewConnection(OnNewConnection),
                new P2PListener.CloseConnection(OnCloseConnection),
                new P2PListener.LostServerConnection(OnLostServerConnection),
                new P2PListener.RestoreServerConnection(OnRestoreServerConnection),
                new P2PListener.Terminate(OnTerminate),
                new P2PListener.Terminated(OnTerminated));
            adapterListener = new P2PAdapterListener(
                new P2PAdapterListener.Opened(OnAdapterOpened),
                new P2PAdapterListener.NetworkDataChanged(OnNetworkDataChanged),
                new P2PAdapterListener.Closed(OnAdapterClosed));
        }

        /// <summary>
        /// The step the last sign-in failed at (None after a success).
        /// </summary>
        public StmError Error
        {
            get { return states == null ? StmError.None : states.Error; }
        }

        /// <summary>
        /// Why the last sign-in failed, for the user.
        /// </summary>
        public string ErrorText
        {
            get { return errorText; }
        }

        #region Sign in / sign out

        /// <summary>
        /// Runs the sign-in steps on the calling thread; true when the user is signed in. A failed
        /// step shuts down what the steps before it started.
        /// </summary>
        public bool LogIn(string userId, string password)
        {
            states = new MainThreadStatesExt();
            errorText = string.Empty;
            while (true)
            {
                switch (states.GetNextState())
                {
                    case StmTask.loggingIn:
                        LoggingIn(userId);
                        break;
                    case StmTask.NetInitializing:
                        NetInitializing(userId, password);
                        break;
                    case StmTask.LoginToDatastore:
                        LoginToDatastore(userId, password);
                        break;
                    case StmTask.Application:
                        LeafConfiguration.Instance.ToConsole(Settings.Default.LOGGEDIN_SUCCESSFUL, userId);
                        StartPeers(userId);
                        StartDatastore(userId);
                        return true;
                    default:
                        LogOut();
                        return false;
                }
            }
        }

        /// <summary>
        /// A user id is needed; the user's folders are made.
        /// </summary>
        private void LoggingIn(string userId)
        {
            if (RallaLix.Model.utils.StringUtils.IsEmpty(userId))
            {
                Fail(StmError.LoggingIn, Settings.Default.ERR_TB_ID_OR_PASSWORD);
                return;
            }
            if (!LeafConfiguration.Instance.CreateUserEnvironment(userId))
                Fail(StmError.LoggingIn, Settings.Default.COULD_NOT_INITIALIZE);
        }

        private void NetInitializing(string userId, string password)
        {
            P2PManager p2p = LeafClientApp.P2PManager;
            p2p.P2PListener = listener;
            p2p.P2PAdapterListener = adapterListener;
            int result = p2p.P2PClient.Start(userId, password, listener, adapterListener);
            if (result < 0)
            {
                Fail(StmError.NetInitializing, string.Format("{0}: {1}", Settings.Default.P2P_INIT_ERROR, result));
                return;
            }
            p2p.P2PState = P2PState.Started;
        }

        /// <summary>
        /// The datastore checks the id and password and gives the user's names; the user's settings
        /// are set from them.
        /// </summary>
        private void LoginToDatastore(string userId, string password)
        {
            CalmeTroervice service = new CalmeTroervice();
            service.Proxy = LeafClientApp.Options.WebProxy;
            Contact me;
            try
            {
                me = service.login(userId, password, LeafClientApp.P2PManager.P2PClient.GetIp());
            }
            catch (WebException ex)
            {
                Fail(StmError.LoginToDatastore, string.Format("{0} {1}", Settings.Default.COULD_NOT_CONNECT, ex.Message));
                return;
            }
            catch (SoapException ex)
            {
                Fail(StmError.LoginToDatastore, string.Format("{0} {1}", Settings.Default.METHODS_WEB_SERVER_ERROR_MSG, ex.Message));
                return;
            }
            if (me == null)
            {
                Fail(StmError.LoginToDatastore, Settings.Default.LOGINERROR_CAPTION);
                return;
            }

            UserSettings user = new UserSettings();
            user.Name = userId;
            user.FirstName = me.fname;
            user.LastName = me.lname;
            user.Email = me.email;
            user.LocalUserSettings = user.UserDataPath = LeafConfiguration.Instance.GetUserDir(userId);
            LeafConfiguration.Instance.UserSettings = user;
            LeafClientApp.CalmeTroervice = service;
        }

        private void Fail(StmError error, string text)
        {
            states.Error = error;
            errorText = text;
            LeafConfiguration.Instance.ToConsole("Signing in failed ({0}): {1}", error.ToString(), text);
        }

        /// <summary>
        /// Stops the P2P engine and forgets the datastore session and the user.
        /// </summary>
        public void LogOut()
        {
            StopDatastore();
            StopPeers();
            P2PManager p2p = LeafClientApp.P2PManager;
            if (p2p.P2PState == P2PState.Started)
            {
                p2p.P2PClient.Stop();
                p2p.P2PState = P2PState.None;
            }
            LeafClientApp.CalmeTroervice = null;
            LeafConfiguration.Instance.UserSettings = new UserSettings();
            lock (messages)
                messages.Clear();
        }

        #endregion

        #region Datastore notifications and named connections

        /// <summary>
        /// Queues a notification for the datastore; it is sent at once (on the datastore exchange's
        /// thread) while the user is signed in.
        /// </summary>
        public void AddMessage(Notification message)
        {
            lock (messages)
                messages.Enqueue(message);
            WakeDatastore();
        }

        /// <summary>
        /// Accepts the connection a member opened to this user (then as ReallyConnected).
        /// </summary>
        public void OpenNamedConn(string userId, string netId, string nconn, string fullName)
        {
            progressError = null;
            ReallyConnected(userId, netId, LeafClientApp.P2PManager.P2PClient.OpenNamedConn(userId, nconn, Progress));
        }

        public void RejectNamedConn(string userId, string netId, string nconn, string fullName)
        {
            LeafClientApp.P2PManager.P2PClient.RejectNamedConn(userId, nconn, string.Empty);
        }

        /// <summary>
        /// The member closed its connection to this user (then as ReallyClosed).
        /// </summary>
        public void CloseNamedConn(string userId, string netId, string nconn, string fullName)
        {
            LeafClientApp.P2PManager.P2PClient.CloseConn(userId);
            ReallyClosed(userId);
        }

        #endregion

        #region Callbacks

        /// <summary>
        /// The share manager's callback (ShareManager, through SCManager.Initialize): a chat
        /// message {userId, message} becomes the RecMessage event {userId, Message}; the others as
        /// OnShareManagerEvent.
        /// </summary>
        public void ShareManagerCallback(Hashtable data)
        {
            if ((string)data["typeCallback"] == "ChatMessage")
            {
                UIEventArgs args = new UIEventArgs((int)LocalP2PMessages.RecMessage);
                args.hash["userId"] = data["userId"];
                args.hash["Message"] = data["message"];
                owner.Update(args);
            }
            else
                OnShareManagerEvent(data);
        }

        private void OnNewConnection(string peerName, string conn, int enctype, string appData)
        {
            UIEventArgs args = new UIEventArgs((int)LocalP2PMessages.SetIncomRP2PConn);
            args.hash["UserID"] = peerName;
            args.hash["NConn"] = conn;
            owner.Update(args);
        }

        private void OnCloseConnection(string peerName, string conn)
        {
            UIEventArgs args = new UIEventArgs((int)LocalP2PMessages.SetIncomRP2PDisConn);
            args.hash["UserID"] = peerName;
            args.hash["NConn"] = conn;
            owner.Update(args);
        }

        private void OnLostServerConnection()
        {
            owner.Update(new UIEventArgs((int)LocalP2PMessages.NC_ConnectionLost));
        }

        private void OnRestoreServerConnection()
        {
            owner.Update(new UIEventArgs((int)LocalP2PMessages.NC_ConnectionRestore));
        }

        private void OnLicenseError(int errid, string errstr)
        {
            LeafConfiguration.Instance.ToConsole("P2P licence error {0}: {1}", errid.ToString(), errstr);
        }

        private void OnTerminate(int flag)
        {
            LeafConfiguration.Instance.ToConsole("P2P engine terminating ({0}).", flag.ToString());
        }

        private void OnTerminated()
        {
            LeafConfiguration.Instance.ToConsole("P2P engine terminated.");
        }

        private void OnAdapterOpened()
        {
            LeafConfiguration.Instance.ToConsole("P2P adapter opened.");
        }

        private bool OnNetworkDataChanged(string ip, string mask, string gateway, int metric)
        {
            LeafConfiguration.Instance.ToConsole("P2P adapter address {0}/{1}, gateway {2}.", ip, mask, gateway);
            return true;
        }

        private void OnAdapterClosed()
        {
            LeafConfiguration.Instance.ToConsole("P2P adapter closed.");
        }

        #endregion
    }
}
