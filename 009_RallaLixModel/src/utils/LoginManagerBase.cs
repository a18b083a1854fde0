/*
 * Base for login managers that react to network connectivity reported by a shared SensMonitor
 * notifier. The constructor subscribes to the notifier's ConnectionLost and Tick events.
 * StartReconnectTimer starts the notifier's timer and also listens for ConnectionMade. These
 * notifier events are passed on as this class's LostConnection, RestoreConnection and Reconnect
 * events. The settings and options members are empty hooks for subclasses, and VerifyNetwork lets
 * a subclass block a reconnect attempt.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using RallaLix.Model.utils.UI;
using NorvaLor;

namespace RallaLix.Model.utils
{
    public class LoginManagerBase : IDisposable
    {
        public virtual bool IsReconnecting 
        {
            get { return isReconnecting; }
        }
        public virtual string UserId 
        {
            get { return userId; }
        }
        public virtual string Password 
        {
            get { return password; }
        }

        /// <summary>
        /// Set once in the constructor. It is null if getting the instance failed, a case Dispose
        /// allows for.
        /// </summary>
        protected IMonitorEvents notifier;
        protected bool isReconnecting = false;
        public bool AutoLogIn;

        protected string userId = String.Empty;
        protected string password = String.Empty;

        #region Constructor/Destructor
        public LoginManagerBase()
        {
            InitializeSensEventsManager();
        }

        ~LoginManagerBase()
        {
            Dispose();
        }
        #endregion

        #region Public Members
        public virtual void Initialize(string lastUser, Hashtable users)
        {
        }
        public virtual void SaveSettings()
        {
        }
        public virtual DialogResult ShowOptions(Form owner, TabFocus tbFocus)
        {
            return DialogResult.None;
        }
        public virtual void CloseOptions()
        {
        }
        public virtual void StartReconnectTimer()
        {
            StartTimer();
            // Each call adds one more ConnectionMade subscription and StopReconnectTimer removes
            // one, so calls are meant to be paired.
            notifier.ConnectionMade += new MonitorEvent(notifier_ConnectionMade);
        }

        public virtual void StopReconnectTimer()
        {
            // A fresh delegate removes the earlier one, because delegates to the same method on
            // the same object compare equal.
            notifier.ConnectionMade -= new MonitorEvent(notifier_ConnectionMade);
            notifier.StopTimer();
            isReconnecting = false;
        }
        #endregion

        #region Protected Members
        protected void InitializeSensEventsManager()
        {
            try
            {
                notifier = SensMonitor.GetInstance(RallaLix.Model.Properties.Settings.Default.THREAD_SLEEP_10000);
                notifier.ConnectionLost += new MonitorEvent(notifier_ConnectionLost);
                notifier.Tick += new MonitorEvent(notifier_Tick);
            }
            catch (Exception ex)
            {
                // The exception is only logged, and no handlers are attached.
                Configuration.Instance.ToConsole("SensNetConn initializing threw exception: {0}.", ex.Message);
            }
        }
        protected void StartTimer()
        {
            isReconnecting = true;
            notifier.StartTimer();
        }

        protected virtual bool VerifyNetwork()
        {
            return true;
        }
        #endregion

        #region Event Handlers

        protected virtual void notifier_ConnectionLost(object sender, EventArgs args)
        {
            if (LostConnection != null)
            {
                LostConnection(sender, args);
            }
        }

        protected virtual void notifier_ConnectionMade(object sender, EventArgs args)
        {
            // Restoring the connection restarts the notifier's timer and sets isReconnecting
            // before RestoreConnection is raised.
            StartTimer();
            if (RestoreConnection != null)
            {
                RestoreConnection(sender, args);
            }
        }

        protected virtual void notifier_Tick(object sender, EventArgs args)
        {
            Configuration.Instance.ToConsole("ISensMonitor.notifier_Tick. Time - {0}", DateTime.Now.ToString());

            // Reconnect is raised only while the notifier's timer runs and VerifyNetwork agrees;
            // in this base class VerifyNetwork always returns true.
            if (notifier.TimerEnabled && VerifyNetwork())
            {
                if (Reconnect != null)
                {
                    Reconnect(sender, args);
                }
            }
        }
        #endregion

        #region Events
        public event EventHandler LostConnection;
        public event EventHandler RestoreConnection;
        public event EventHandler Reconnect;
        #endregion

        #region IDisposable Members

        public virtual void Dispose()
        {
            // Only unsubscribes; the notifier's timer is left running or stopped as it was.
            if (notifier != null)
            {
                notifier.ConnectionLost -= new MonitorEvent(notifier_ConnectionLost);
                notifier.ConnectionMade -= new MonitorEvent(notifier_ConnectionMade);
                notifier.Tick -= new MonitorEvent(notifier_Tick);
            }
        }

        #endregion
    }
}
