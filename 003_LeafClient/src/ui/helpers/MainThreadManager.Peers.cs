using System;
using System.Collections;
using System.Threading;
using System.Windows.Forms;

using LeafClient.ui.controls;
using LeafModel.p2p;
using LeafShareContainer;
using NorvaLor.Properties;
using p2pclient;
using RallaLix.Model;
using RallaLix.Model.Collection;
using RallaLix.Model.utils;
using Utils.Utils;

namespace LeafClient.ui.helpers
{
    /// <summary>
    /// The signed-in user's peers: the share system (SCManager: the user's shares, their route
    /// rules and the share protocol's server on TCP 6887), started at login and stopped at
    /// log-out, and the connection driver, which carries out the tasks MainPanel sets on the
    /// members (P2PCONN_TASK CONN and CLOSE) and the networks' auto-connect. A member is connected
    /// in two steps: the engine's connection to the user (one for all networks; DoReallyConn), then
    /// the share protocol's CONNECT for the network, which the member answers (DoConnDriver).
    /// Closing goes back the same way. What comes back reaches MainPanel as its events.
    /// </summary>
    public partial class MainThreadManager
    {
        private const int DRIVE_PERIOD = 1000;
        /// <summary>
        /// A connect step with no answer by then fails (the share protocol's own wait for an answer
        /// to CONNECT is 20 s).
        /// </summary>
        private const int CONNECT_WAIT = 30000;
        private const int SERVER_STOP_WAIT = 5000;

        private ConnectionDriver driver;
        private bool sharesStarted = false;
        private ManualResetEvent serverStopped = new ManualResetEvent(true);

        // The engine reports the progress of an open here; kept so the delegates stay alive.
        private P2PConnPgrsHandler progress;
        private string progressError;

        private P2PConnPgrsHandler Progress
        {
            get
            {
                if (progress.progress_error == null)
                    progress = new P2PConnPgrsHandler(null, null, null, null,
                        new P2PConnPgrsHandler.ProgressError(OnProgressError), null, null, null);
                return progress;
            }
        }

        private void OnProgressError(int errclass, int errcode, string errstr)
        {
            progressError = errstr;
        }

        #region Start / stop

        /// <summary>
        /// At the end of the login: the rules, the user's shares with this manager as their
        /// callback, the share server, and the driver.
        /// </summary>
        private void StartPeers(string userId)
        {
            Hashtable data = new Hashtable();
            data["LocalSettings"] = LeafConfiguration.Instance.GetUserDir(userId);
            data["ApplicationData"] = LeafConfiguration.Instance.ApplicationData;
            data["Username"] = userId;
            SCManager.InitializeRules(LeafClientApp.P2PManager.P2PClient, LeafClientApp.PluginManager);
            SCManager.Initialize(data, new Action<Hashtable>(ShareManagerCallback));
            serverStopped.Reset();
            SCManager.StartServer(new Action<int, string>(OnShareServer));
            sharesStarted = true;
            driver = new ConnectionDriver(this);
        }

        /// <summary>
        /// At log-out: the driver stops, the share server stops (waited for, so that a next login
        /// finds its port free) and the share system is destroyed.
        /// </summary>
        private void StopPeers()
        {
            if (driver != null)
            {
                driver.Stop();
                driver = null;
            }
            if (sharesStarted)
            {
                sharesStarted = false;
                SCManager.StopServer();
                serverStopped.WaitOne(SERVER_STOP_WAIT);
                SCManager.Destroy();
            }
        }

        /// <summary>
        /// The share server's status: 1 started, 0 stopped, -1 failed (message).
        /// </summary>
        private void OnShareServer(int status, string message)
        {
            LeafConfiguration.Instance.ToConsole("Share server status {0} {1}", status.ToString(), message);
            if (status != 1)
                serverStopped.Set();
        }

        #endregion

        #region Events for MainPanel

        private ChangeConnectionEventArgs ConnectionEvent(LocalP2PMessages id, string userId, string netId)
        {
            ChangeConnectionEventArgs args = new ChangeConnectionEventArgs((int)id);
            args.hash["UserID"] = userId;
            args.hash["NetID"] = netId;
            return args;
        }

        private void PostError(string userId, string netId, string error)
        {
            ChangeConnectionEventArgs args = ConnectionEvent(LocalP2PMessages.RefErrConnDriver, userId, netId);
            args.hash["Conn_Error"] = error;
            owner.Update(args);
        }

        /// <summary>
        /// After the engine's connection to the user was opened (either way): the rules of the
        /// shares the user is allowed, and DoReallyConn with its tunnel IP; an open that failed is
        /// the member's connection error.
        /// </summary>
        private void ReallyConnected(string userId, string netId, int result)
        {
            if (result < 0)
            {
                PostError(userId, netId, progressError != null ? progressError : Settings.Default.P2P_CONNECTION_UNKNOWN_ERROR);
                return;
            }
            SCManager.SetRules(userId);
            ChangeConnectionEventArgs args = ConnectionEvent(LocalP2PMessages.DoReallyConn, userId, netId);
            args.hash["IP"] = LeafClientApp.P2PManager.P2PClient.GetIp(userId);
            args.hash["RESULT"] = (int)P2P_4B_RESULT.Result_NoProxy;
            owner.Update(args);
        }

        /// <summary>
        /// The engine's connection to the user is gone: its rules and the share protocol's
        /// connection go, and CloseRConnDriver resets the member in every network.
        /// </summary>
        private void ReallyClosed(string userId)
        {
            string ip = ReallyP2PConnMap.GetIpByUserId(userId);
            SCManager.ClearRules(userId);
            if (ip != string.Empty)
                SCManager.CloseConnection(ip);
            owner.Update(ConnectionEvent(LocalP2PMessages.CloseRConnDriver, userId, string.Empty));
        }

        /// <summary>
        /// The share manager's callbacks other than a chat message: the answers to CONNECT and
        /// DISCONNECT (a member connected asks for the member's share list), a member's changed
        /// share list, a failed CONNECT, and the Xbox share's links.
        /// </summary>
        private void OnShareManagerEvent(Hashtable data)
        {
            switch ((string)data["typeCallback"])
            {
                case "ConnectDisconnect":
                    {
                        string userId = (string)data["userId"];
                        string netId = (string)data["netId"];
                        if ((bool)data["IsOpen"])
                        {
                            ChangeConnectionEventArgs args = ConnectionEvent(LocalP2PMessages.DoConnDriver, userId, netId);
                            args.hash["IncomConn"] = data["IsIncomConn"];
                            owner.Update(args);
                            SCManager.InitilizeRemoteShare(LeafClientApp.P2PManager.P2PClient.GetIp(userId), netId);
                        }
                        else if ((bool)data["IsIncomConn"])
                            owner.Update(ConnectionEvent(LocalP2PMessages.CloseConnDriver, userId, netId));
                        else
                            owner.Update(ConnectionEvent(LocalP2PMessages.RefOffConnDriver, userId, netId));
                    }
                    break;

                case "ChangeOfShares":
                    {
                        UIEventArgs args = new UIEventArgs((int)ClientP2PMessages.SharingFile);
                        args.hash["NetID"] = data["netId"];
                        args.hash["UserID"] = data["userId"];
                        owner.Update(args);
                    }
                    break;

                case "ConnectionError":
                    {
                        // A socket error or an unanswered CONNECT fails the connect asked for; on
                        // a link already up the engine's close tells. A duplicate socket (2) is
                        // replaced by the new one.
                        string userId = ReallyP2PConnMap.GetUserIdByIp((string)data["hostName"]);
                        string netId = data["networkId"] as string ?? string.Empty;
                        ConnectionDriver current = driver;
                        if ((int)data["errortype"] == 1 && current != null && current.IsConnecting(userId, netId))
                            PostError(userId, netId, string.Format(Settings.Default.SOCKET_CONNECTION_ERROR, data["errortype"]));
                        else
                            LeafConfiguration.Instance.ToConsole("Share connection to {0}: error {1}", (string)data["hostName"], data["errortype"].ToString());
                    }
                    break;

                case "XboxConnectedForMe":
                    PostXbox(ClientP2PMessages.XboxConnected, data);
                    break;
                case "ConnectedXboxClient":
                    PostXbox(ClientP2PMessages.ConnectedXbox, data);
                    break;
                case "DisconnectedXboxClient":
                    PostXbox(ClientP2PMessages.DisconnectedXbox, data);
                    break;
                case "XboxConectedForOther":
                    PostXbox(ClientP2PMessages.WasConnectedXbox, data);
                    break;
                case "XboxDiconectedForOther":
                    PostXbox(ClientP2PMessages.WasDisconnectedXbox, data);
                    break;
            }
        }

        private void PostXbox(ClientP2PMessages id, Hashtable data)
        {
            UIEventArgs args = new UIEventArgs((int)id);
            args.hash["userId"] = data["userId"];
            args.hash["netId"] = data["netId"];
            owner.Update(args);
        }

        #endregion

        /// <summary>
        /// Walks the members of the networks shown once a second, on a thread of its own, and moves
        /// each one's task on by one step; a step asked for is not asked again until the member's
        /// state moves. The networks the user is connected to take CONNECT from their members;
        /// a network to auto-connect is connected once. While a task is open the P2P locker is
        /// locked and the panel shows its progress.
        /// </summary>
        private class ConnectionDriver
        {
            private MainThreadManager manager;
            private System.Threading.Timer timer;
            private volatile bool stopped = false;
            private object driveLock = new object();
            // "user|net" -> the step asked for it: open, connect, disconnect, close
            private Hashtable asked = Hashtable.Synchronized(new Hashtable());
            private Hashtable askedAt = new Hashtable();
            // users whose engine connection is being opened
            private Hashtable opening = new Hashtable();
            private ArrayList registered = new ArrayList();
            private bool busy = false;
            private object busySync = new object();

            public ConnectionDriver(MainThreadManager manager)
            {
                this.manager = manager;
                timer = new System.Threading.Timer(new TimerCallback(Drive), null, DRIVE_PERIOD, DRIVE_PERIOD);
            }

            /// <summary>
            /// Does not wait for a step in progress (it may be waiting for a member's answer); the
            /// P2P locker is left open.
            /// </summary>
            public void Stop()
            {
                lock (busySync)
                {
                    stopped = true;
                    timer.Dispose();
                    LeafClientApp.Locker.P2PLocker.IsLocked = false;
                    busy = false;
                }
            }

            /// <summary>
            /// A CONNECT sent to the member for the network (any network when none is named).
            /// </summary>
            public bool IsConnecting(string userId, string netId)
            {
                lock (asked.SyncRoot)
                    foreach (DictionaryEntry entry in asked)
                        if ((string)entry.Value == "connect" && (netId == string.Empty ? ((string)entry.Key).StartsWith(userId + "|") : (string)entry.Key == userId + "|" + netId))
                            return true;
                return false;
            }

            private void Drive(object state)
            {
                if (!Monitor.TryEnter(driveLock))
                    return;
                try
                {
                    if (stopped)
                        return;
                    ReadOnlyNetworkCollection networks = manager.owner.Data.Networks;
                    Register(networks);
                    bool tasks = false;
                    foreach (INetwork net in networks)
                    {
                        if (net.AutoConnect && !net.IsRanAutoConn)
                        {
                            NetworkEventArgs args = new NetworkEventArgs((int)LocalP2PMessages.DoAutoConnect);
                            args.hash["NetID"] = net.NetID;
                            manager.owner.Update(args);
                        }
                        foreach (IContact member in net.Contacts)
                            tasks |= Step(net, member);
                    }
                    SetBusy(tasks);
                }
                catch (Exception ex)
                {
                    LeafConfiguration.Instance.ToConsole("The connection driver threw: {0}", ex.ToString());
                }
                finally
                {
                    Monitor.Exit(driveLock);
                }
            }

            /// <summary>
            /// The share manager takes CONNECT for the networks the user is connected to.
            /// </summary>
            private void Register(ReadOnlyNetworkCollection networks)
            {
                foreach (INetwork net in networks)
                {
                    if (net.P2PConnected && !registered.Contains(net))
                    {
                        SCManager.AddOpeningConnToNetwork(net);
                        registered.Add(net);
                    }
                }
                foreach (INetwork net in registered.ToArray())
                {
                    if (!net.P2PConnected || networks.GetObjectById(net.NetID) != net)
                    {
                        SCManager.RemoveOpeningConnToNetwork(net);
                        registered.Remove(net);
                    }
                }
            }

            /// <summary>
            /// One step of the member's task; true while the member has one.
            /// </summary>
            private bool Step(INetwork net, IContact member)
            {
                string userId = member.UserID;
                string key = userId + "|" + net.NetID;
                ReallyP2PConn conn = ReallyP2PConnMap.GetConn(userId);
                P2PCONN_TASK task = member.VirtualConn.ConnTask;
                if (conn == null || task == P2PCONN_TASK.NONE)
                {
                    asked.Remove(key);
                    askedAt.Remove(key);
                    return false;
                }

                string step;
                if (task == P2PCONN_TASK.CONN)
                    step = conn.IsReallyP2PConn ? "connect" : "open";
                else
                    step = member.VirtualConn.IsVirtualConn ? "disconnect" : "close";
                if ((string)asked[key] == step)
                {
                    if (task == P2PCONN_TASK.CONN && DateTime.Now - (DateTime)askedAt[key] > TimeSpan.FromMilliseconds(CONNECT_WAIT))
                    {
                        askedAt[key] = DateTime.Now;
                        manager.PostError(userId, net.NetID, Settings.Default.P2P_CONNECTION_ERROR);
                    }
                    return true;
                }
                asked[key] = step;
                askedAt[key] = DateTime.Now;

                P2PClientManager p2p = LeafClientApp.P2PManager.P2PClient;
                switch (step)
                {
                    case "open":
                        // One engine connection serves the user's every network: another
                        // network's member waits for the one being opened (asked again).
                        if (opening.Contains(userId))
                        {
                            asked.Remove(key);
                            break;
                        }
                        opening[userId] = true;
                        manager.progressError = null;
                        int result = p2p.OpenConn(userId, manager.Progress);
                        if (result < 0)
                            opening.Remove(userId);
                        manager.ReallyConnected(userId, net.NetID, result);
                        break;

                    case "connect":
                        opening.Remove(userId);
                        try
                        {
                            try
                            {
                                SCManager.ConnectToNetwork(conn.IP, net.NetID);
                            }
                            catch (Exception)
                            {
                                // No share protocol connection to the member yet.
                                SCManager.InitilizeConnection(conn.IP);
                                SCManager.ConnectToNetwork(conn.IP, net.NetID);
                            }
                        }
                        catch (Exception ex)
                        {
                            manager.PostError(userId, net.NetID, ex.Message);
                        }
                        break;

                    case "disconnect":
                        SCManager.DisconnectFromNetwork(conn.IP, net.NetID);
                        manager.owner.Update(manager.ConnectionEvent(LocalP2PMessages.CloseConnDriver, userId, net.NetID));
                        break;

                    case "close":
                        // The engine's connection goes with the user's last network.
                        if (conn.IsReallyP2PConn && conn.CountVirtualP2PConn > 0)
                        {
                            manager.owner.Update(manager.ConnectionEvent(LocalP2PMessages.CloseConnDriver, userId, net.NetID));
                        }
                        else
                        {
                            if (conn.IsReallyP2PConn)
                                p2p.CloseConn(userId);
                            manager.ReallyClosed(userId);
                        }
                        break;
                }
                return true;
            }

            /// <summary>
            /// The P2P locker is held while members have tasks; a caller that has just given tasks
            /// may lock it ahead of this pass (LeafService.P2PConnect). The panel is told of a
            /// change on the window's thread, without waiting for it.
            /// </summary>
            private void SetBusy(bool tasks)
            {
                lock (busySync)
                {
                    if (stopped)
                        return;
                    LeafClientApp.Locker.P2PLocker.IsLocked = tasks;
                    if (tasks == busy)
                        return;
                    busy = tasks;
                }
                IData data = manager.owner.Data;
                manager.owner.BeginInvoke(tasks ? new MethodInvoker(data.EnableProgress) : new MethodInvoker(data.DisableProgress));
            }
        }
    }
}
