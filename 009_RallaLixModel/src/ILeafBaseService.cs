namespace RallaLix.Model {

    /// <summary>
    /// Notifies the parent aboud events.
    /// </summary>
    /// <param name="type"></param>
    /// <param name="error"></param>
    public delegate void ServiceEventHandler(string type, string error);

    /// <summary>
    /// Base object for sevices and service manager.
    /// </summary>
    public interface ILeafBaseService {

        /// <summary>
        /// OpenURL and LogIn(url) both take a URL string. RunCommand does too, but returns an
        /// untyped object that callers must cast.
        /// </summary>
        bool OpenURL(string url);

        /// <summary>
        /// Indicates login e.g. Connection to leaf services established and public/private key
        /// validation suceeded.
        /// </summary>
        /// <returns></returns>
        bool IsLogIn();

        bool LogIn(string url);

        /// <summary>
        /// There are two login routes: a URL form and a username/password form. Success of either
        /// is read back through IsLogIn.
        /// </summary>
        bool LogIn(string username, string password);

        bool IsP2PConnect(string sharename);
        
        /// <summary>
        /// Connect takes a share name, while P2PDisconnect below takes a network id. The two keys
        /// are not interchangeable.
        /// </summary>
        bool P2PConnect(string sharename);

        /// <summary>
        /// Indicates this service is ready to work.
        /// </summary>
        bool IsReady { get; }

        /// <summary>
        /// Shows the service properties.
        /// </summary>
        void ShowOptions();

        void ActivateWindow(string currentinstance);

        object RunCommand(string url);

        /// <summary>
        /// Gets this object intern name.
        /// </summary>
        string ObjectName { get; }

        /// <summary>
        /// Returns the start and stop reason e.g. 'runonstart', 'runonlogin', 'runonrequest'.
        /// </summary>
        string LifeStart { get; }

        /// <summary>
        /// Occurs after background operation executed.
        /// </summary>
        /// <remarks>
        /// After IsReady has been set to false.
        /// </remarks>
        event ServiceEventHandler Notify;
    }

    /// <summary>
    /// Exports methodes to be callable e.g. by remoting.
    /// </summary>
    public interface ILeafService : ILeafBaseService {

        void HideShowWindow();
        void CloseClient();
        /// <summary>
        /// The window handle is a long, so callers holding an IntPtr pass it through ToInt64.
        /// </summary>
        void ShowShareFolderDlg(long hWnd, string selectShare);
        void LogOut();
        bool P2PDisconnect(string netId);

    }
}
