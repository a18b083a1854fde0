using System;

using RallaLix.Model;

namespace LeafClient.Services.LeafService
{
    /// <summary>
    /// The base of the client's remote-control object: its name, why the client was started, and
    /// the Notify event; it lives as long as the client (no remoting lease).
    /// </summary>
    public abstract class BaseLeafService : MarshalByRefObject, ILeafBaseService
    {
        protected string objectName = string.Empty;
        protected string lifeStart = string.Empty;

        public event ServiceEventHandler Notify;

        public override object InitializeLifetimeService()
        {
            return null;
        }

        /// <summary>
        /// Started by the service (silent mode): 'runonrequest'; restarted with automatic login:
        /// 'runonlogin'; else 'runonstart'.
        /// </summary>
        protected void InitializeLifeStart()
        {
            if ((LeafClientApp.StartAppType & StartAppType.SilentMode) == StartAppType.SilentMode)
                lifeStart = "runonrequest";
            else if ((LeafClientApp.StartAppType & StartAppType.AutomaticLogin) == StartAppType.AutomaticLogin)
                lifeStart = "runonlogin";
            else
                lifeStart = "runonstart";
        }

        public string ObjectName
        {
            get { return objectName; }
        }

        public string LifeStart
        {
            get { return lifeStart; }
        }

        public abstract bool OpenURL(string url);
        public abstract bool IsLogIn();
        public abstract bool LogIn(string url);
        public abstract bool LogIn(string username, string password);
        public abstract bool IsP2PConnect(string sharename);
        public abstract bool P2PConnect(string sharename);
        public abstract bool IsReady { get; }
        public abstract void ShowOptions();
        public abstract void ActivateWindow(string currentinstance);
        public abstract object RunCommand(string url);
    }
}
