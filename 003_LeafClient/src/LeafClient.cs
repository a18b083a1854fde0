/*
 * Starts the desktop client as a single instance and tears it down in a fixed order. Main checks
 * the user account, takes a named mutex and turns command-line switches into StartAppType flags.
 * It then takes one of three paths: it asks an already running copy to show itself, it offers to
 * stop a running service when the mutex could not be made, or it builds the lock manager, P2P
 * layer, options, plugins and main form and runs the message loop after a version check. The
 * objects are kept in static fields that other code reads through properties. Whatever path is
 * taken, the finally block releases them and lets ExitAppType choose restart, relaunch or plain
 * exit.
 */
namespace LeafClient
{
    using System;
    using System.Windows.Forms;
    using Leaf.ThreadPool;
    using LeafClient.ui;
    using LeafClient.ui.helpers;
    using LeafClient.Services;

    using RallaLix.Model.utils;
    using RallaLix.Model.utils.UI;
    using Leaf.Controls;
    using NorvaLor.Properties;
    using ObdaRa.Utils;
    using LeafShareContainer;
    using LeafPluginManager.p2p.Plugin;

    using p2pclient;
	using p2pnetwork;
    using System.Threading;
    using Utils.Utils;
	using System.Diagnostics;
	using System.Globalization;
    using System.Security.AccessControl;
    using System.Security.Principal;
	
    public class LeafClientApp
    {
        [STAThread]
        static void Main(string[] args)
        {
            // Called before any other step, so it is in place for everything Main does afterwards.
            MiniDump.SetUnhandledExceptionFilter();
            bool createdNew = false;
            Mutex mutex = null;
            MainForm mainwindow = null;
            try
            {
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                    
                // On a failed account check, Yes sets ReLaunchAsAdmin and No leaves Close. The
                // return still runs the finally block, which reads that value and calls
                // RestartAppAs or just cleans up and closes.
                if (!SCManager.VerifyCurrentUserAccount())
                {
                    if (MessageBox.Show(LeafBaseConfiguration.DefErrorUserAccountMSG, LeafBaseConfiguration.InternalLeafName,
                        MessageBoxButtons.YesNo, MessageBoxIcon.Error) == DialogResult.Yes)
                        closeState = ExitAppType.ReLaunchAsAdmin;
                    return;
                }

                try
                {
                    mutex = new Mutex(false, LeafBaseConfiguration.AppID, out createdNew);
                }
                catch {}

                // Only the argument is lower-cased, so a switch matches only if its settings value
                // is lower-case. Matches are OR-ed into the flags, so several switches combine,
                // repeats change nothing and unknown arguments are ignored.
                foreach (string param in args)
                {
                    if (param.ToLower() == RallaLix.Model.Properties.Settings.Default.AutoLoginCmd)
                        startAppType = startAppType | StartAppType.AutomaticLogin;
                    else if (param.ToLower() == RallaLix.Model.Properties.Settings.Default.NoAutoLoginCmd)
                        startAppType = startAppType | StartAppType.NoAutomaticLogin;
                    else if (param.ToLower() == RallaLix.Model.Properties.Settings.Default.SilentModeCmd)
                        startAppType = startAppType | StartAppType.SilentMode;
                }

                // LeafConfiguration.Instance has to exist before the next line reads LeafRegistry
                // and before any later step uses the configuration.
                LeafConfiguration.Initialize(LeafBaseConfiguration.InternalLeafName, string.Empty);

                // The splash is shown when the silent-mode flag is set or when the registry does
                // not ask to hide the client. This runs before the instance check, so it happens
                // on every path below.
                if ((StartAppType & StartAppType.SilentMode) == StartAppType.SilentMode || !LeafConfiguration.Instance.LeafRegistry.HideLeaf)
                    splashmgr.StartSplash();

                // A mutex that exists but was not newly created means another copy holds the name.
                // That copy is asked to show itself, and this one falls through to finally with
                // ExitAppType still Close.
                if (mutex != null && !createdNew)
                {
                    Services.LeafService.LeafClient.ShowCurrentClient(LeafConfiguration.Instance.AppName);
                }
                else if (mutex == null)
                {
                    // MainWindow here is whatever the splash manager holds at this moment. It may
                    // be the splash form or null, depending on whether the pool thread has run
                    // yet.
                    SafetyWindowShower<QuestionForm> shower = new SafetyWindowShower<QuestionForm>();
                    if (DialogResult.Yes ==
                        shower.Show(MainWindow, TypeIcon.Error, Settings.Default.DEFAULT_CAPTION,
                        string.Format(Settings.Default.LEAFSERVICE_ALREADY_RUNNING, LeafBaseConfiguration.PublicServiceName,
                        LeafBaseConfiguration.PublicLeafName)).DialogResult)
                    {
                        // Logout makes the finally block call RestartApp(false), so a fresh copy
                        // starts without automatic login.
                        Services.LeafService.LeafClient.StopService();
                        ExitAppType = ExitAppType.Logout;
                    }
                }
                else
                {
                    // The order matters: the P2P layer must initialize before OptionsHelper and
                    // PluginManager, because both are built from p2pmanager.P2PClient. A failed
                    // Initialize returns straight to the finally block.
                    utils.plugins.PluginManager.Initialize();

                    locker = new LockManager();
                    p2pmanager = new P2PManager();

                    LeafConfiguration.Instance.LeafRegistry.CurrentAppName = LeafBaseConfiguration.InternalLeafName;

                    if (!p2pmanager.Initialize(MainWindow))
                        return;

                    options = new OptionsHelper(p2pmanager.P2PClient);

                    plgManager =
                        new PluginManager(LeafConfiguration.Instance.InstallDir, p2pmanager.P2PClient);

                    plgManager.Init();
                    mainwindow = new MainForm();
                    // The main form runs only if it reports itself initialized and the version
                    // check passes. Publish therefore happens only on that path, while the
                    // Unpublish in finally runs on every path.
                    if (mainwindow.IsInitialized(splashmgr))
                    {
                        if (!IsAppVersionValid())
                            return;
                        Services.LeafService.LeafClient.Publish();
                        Application.Run(mainwindow);
                    }
                }
            }
            catch (Exception ex)
            {
                // The stack trace goes to the console only if the configuration was created. The
                // message box is shown in every case.
                if (LeafConfiguration.Instance != null)
                    LeafConfiguration.Instance.ToConsole(ex.StackTrace);
                MessageBox.Show(ex.Message, LeafBaseConfiguration.InternalLeafName);
            }
            finally
            {
                // Withdrawn first: no remote call reaches the window being disposed, and a copy
                // restarted below finds the port free.
                Services.LeafService.LeafClient.Unpublish();
                // The IsDisposed check avoids disposing a form that closing the message loop has
                // already disposed.
                if (mainwindow != null && !mainwindow.IsDisposed)
                    mainwindow.Dispose();
                if (mutex != null)
                    mutex.Close();
                if (DBConnection.Instance != null)
                    DBConnection.Instance.Dispose();

                // Static managers are released after the database connection and before any
                // restart or relaunch starts a new process.
                Dispose();

                if (ExitAppType == ExitAppType.Restart)
                    RestartApp(true);
                else if (ExitAppType == ExitAppType.Logout)
                    RestartApp(false);
                else if (ExitAppType == ExitAppType.ReLaunchAsAdmin)
                    RestartAppAs();
                // CloseProcess is reached after every branch above, including after a restart or
                // relaunch has been started.
                CloseProcess();
            }
        }

        /// <summary>
        /// Starts as Normal; Main ORs switch flags into it, and the public setter lets other code
        /// replace it.
        /// </summary>
        private static StartAppType startAppType = StartAppType.Normal;
		/// <summary>
		/// Stays Close unless changed through ExitAppType. The finally block of Main reads it to
		/// pick the exit action.
		/// </summary>
		private static ExitAppType closeState = ExitAppType.Close;
        private static LockManager locker = null;
        private static CalmeTroervice calmeTrovc = null;
        private static P2PManager p2pmanager = null;
        private static PluginManager plgManager = null;
		
        /// <summary>
        /// Created when the type initializes, so it exists before Main first uses it and before
        /// MainWindow is read.
        /// </summary>
        private static SplashManager splashmgr = new SplashManager();
        private static OptionsHelper options = null;

        public static ExitAppType ExitAppType
        {
            get { return LeafClientApp.closeState; }
            set { LeafClientApp.closeState = value; }
        }

        public static CalmeTroervice CalmeTroervice
        {
            get { return calmeTrovc; }
            set { calmeTrovc = value; }
        }

        public static P2PManager P2PManager
        {
            get { return p2pmanager; }
        }

        public static PluginManager PluginManager
        {
            get { return plgManager; }
        }
        public static OptionsHelper Options
        {
            get { return options; }
        }
		
        /// <summary>
        /// Returns the splash manager's window, which is null until InnerStartSplash or
        /// SetMainWindow assigns it.
        /// </summary>
        public static Form MainWindow
        {
            get { return splashmgr.MainWindow; }
        }

        public static LockManager Locker
        {
            get { return locker; }
        }

        public static StartAppType StartAppType
        {
            get { return LeafClientApp.startAppType; }           
            set { LeafClientApp.startAppType = value; }           
        }
		
        private static void RestartApp(bool autologin)
        {
            ThreadHelper.RestartApp(autologin);
        }

        private static void RestartAppAs()
        {
            ThreadHelper.RestartAppAs();
        }

        private static void CloseProcess()
        {
            ThreadHelper.CloseProcess();
        }
		
        /// <summary>
        /// Plugin Destroy errors are swallowed, so the configuration is still disposed after a
        /// plugin fails. P2PManager.Dispose swallows its own errors.
        /// </summary>
        private static void Dispose()
        {
            if (p2pmanager != null) p2pmanager.Dispose();
            if (options != null) options.Dispose();
			
            try {
                if (plgManager != null) plgManager.Destroy();
            } catch {}
            if (LeafConfiguration.Instance != null) LeafConfiguration.Instance.Dispose();
        }

        /// <summary>
        /// Reads Options.WebProxy, so it may only be called after Main has created the
        /// OptionsHelper. Returns false whenever the client should not go on running. Example:
        /// UpgradeAvailable answered with something other than Yes breaks out and returns true. Ok,
        /// and any state not listed, also return true.
        /// </summary>
        public static bool IsAppVersionValid()
        {
            using (AppUpdateManager mgr = new AppUpdateManager())
            {
                SafetyWindowShower<QuestionForm> shower = new SafetyWindowShower<QuestionForm>();
                string url = string.Empty;
                switch (mgr.CheckVersion(MainWindow, false, Options.WebProxy))
                {
                    // LowerVersion and Newer always return false, whichever button is pressed;
                    // only DialogResult.No opens the download link. LowerVersion uses the update
                    // link and Newer the upgrade link.
                    case UpdateState.LowerVersion:
                        if (shower.Show(null, TypeIcon.Warning, Settings.Default.DEFAULT_CAPTION,
                            Settings.Default.WARNING_CHECK_VERSION3, "Cancel", "Upgrade Now").DialogResult ==
                            DialogResult.No)
                        {
                            url = string.Empty;
                            // AvailableVer is formatted with the invariant culture, so the text
                            // put into the link does not depend on the user's locale. If
                            // StartIExplorer reports failure, the same string is handed to
                            // Process.Start, and any error from that is ignored.
                            if (!LeafConfiguration.Instance.StartIExplorer(String.Format(Settings.Default.LINK_UPDATE_ZALNORIX,
                                Convert.ToString(mgr.AvailableVer, CultureInfo.InvariantCulture)), out url))
                            {
                                try
                                {
                                    Process.Start(String.Format(Settings.Default.LINK_UPDATE_ZALNORIX,
                                        Convert.ToString(mgr.AvailableVer, CultureInfo.InvariantCulture)));
                                }
                                // ReSharper disable EmptyGeneralCatchClause
                                catch
                                // ReSharper restore EmptyGeneralCatchClause
                                { }
                            }
                        }
                        return false;

                    case UpdateState.Newer:
                        if (shower.Show(null, TypeIcon.Warning, Settings.Default.DEFAULT_CAPTION,
                            Settings.Default.WARNING_CHECK_VERSION3, "Cancel", "Upgrade Now").DialogResult ==
                            DialogResult.No)
                        {
                            url = string.Empty;
                            if (!LeafConfiguration.Instance.StartIExplorer(String.Format(Settings.Default.LINK_UPGRADE_ZALNORIX,
                                                              Convert.ToString(mgr.AvailableVer, CultureInfo.InvariantCulture)), out url))
                            {
                                try
                                {
                                    Process.Start(String.Format(Settings.Default.LINK_UPGRADE_ZALNORIX,
                                        Convert.ToString(mgr.AvailableVer, CultureInfo.InvariantCulture)));
                                }
                                // ReSharper disable EmptyGeneralCatchClause
                                catch
                                // ReSharper restore EmptyGeneralCatchClause
                                { }
                            }
                        }
                        return false;

                    // Only a Yes answer opens the link and stops the client. Any other answer
                    // breaks out and lets the client continue.
                    case UpdateState.UpdateAvailable:
                        if (shower.Show(null, TypeIcon.Warning, Settings.Default.DEFAULT_CAPTION,
                        Settings.Default.WARNING_CHECK_VERSION2).DialogResult == DialogResult.Yes)
                        {
                            url = string.Empty;
                            if (!LeafConfiguration.Instance.StartIExplorer(String.Format(Settings.Default.LINK_UPDATE_ZALNORIX,
                                                              Convert.ToString(mgr.AvailableVer, CultureInfo.InvariantCulture)), out url))
                            {
                                try
                                {
                                    Process.Start(String.Format(Settings.Default.LINK_UPDATE_ZALNORIX,
                                        Convert.ToString(mgr.AvailableVer, CultureInfo.InvariantCulture)));
                                }
                                // ReSharper disable EmptyGeneralCatchClause
                                catch
                                // ReSharper restore EmptyGeneralCatchClause
                                { }
                            }
                            return false;
                        }
                        break;

                    case UpdateState.UpgradeAvailable:
                        if (shower.Show(null, TypeIcon.Warning, Settings.Default.DEFAULT_CAPTION,
                        Settings.Default.WARNING_CHECK_VERSION1).DialogResult == DialogResult.Yes)
                        {
                            url = string.Empty;
                            if (!LeafConfiguration.Instance.StartIExplorer(String.Format(Settings.Default.LINK_UPGRADE_ZALNORIX,
                                                              Convert.ToString(mgr.AvailableVer, CultureInfo.InvariantCulture)), out url))
                            {
                                try
                                {
                                    Process.Start(String.Format(Settings.Default.LINK_UPGRADE_ZALNORIX,
                                        Convert.ToString(mgr.AvailableVer, CultureInfo.InvariantCulture)));
                                }
                                // ReSharper disable EmptyGeneralCatchClause
                                catch
                                // ReSharper restore EmptyGeneralCatchClause
                                { }
                            }
                            return false;
                        }
                        break;

                    case UpdateState.Ok:
                        break;
                }
                return true;
            }
        }
    }

    /// <summary>
    /// Holds three separate Locker objects, created once in the constructor. Each property returns
    /// the same object for the manager's lifetime, so code using one of them never shares it with
    /// the other two.
    /// </summary>
    public class LockManager
    {
        private RallaLix.Model.utils.Locker p2pLocker;
        private RallaLix.Model.utils.Locker loginLocker;
        private RallaLix.Model.utils.Locker logoutLocker;

        public LockManager()
        {
            p2pLocker = new RallaLix.Model.utils.Locker();
            loginLocker = new RallaLix.Model.utils.Locker();
            logoutLocker = new RallaLix.Model.utils.Locker();
        }

        public RallaLix.Model.utils.Locker P2PLocker
        {
            get { return p2pLocker; }
        }

        public RallaLix.Model.utils.Locker LoginLocker
        {
            get { return loginLocker; }
        }

        public RallaLix.Model.utils.Locker LogOutLocker
        {
            get { return logoutLocker; }
        }
    }

    /// <summary>
    /// StartSplash queues InnerStartSplash on LeafThreadPool. That thread creates the form and
    /// blocks in ShowDialog, so the splash runs its own message loop apart from the calling thread.
    /// </summary>
    public class SplashManager
    {
        private Leaf.Controls.Utils.SplashForm splash = null;
        private Form mainWindow = null;
        private delegate void SplashDelegate();
        public void StartSplash()
        {
            LeafThreadPool.QueueUserWorkItem(this.InnerStartSplash, null);
        }

        /// <summary>
        /// Close is marshalled through Invoke onto the splash thread. If the splash was never
        /// started or not yet created, the field is null and nothing happens.
        /// </summary>
        public void StopSplash()
        {
            if (splash != null)
                splash.Invoke(new SplashDelegate(InnerStopSplash));
        }

        public void SetMainWindow(Form mWin)
        {
            mainWindow = mWin;
        }

        public Form MainWindow
        {
            get { return mainWindow; }
        }

        private object InnerStartSplash(object obj)
        {
            // Setting mainWindow too makes MainWindow return the splash form until SetMainWindow
            // replaces it.
            mainWindow = splash = new Leaf.Controls.Utils.SplashForm();
            splash.ShowDialog();
            // Reached only after the dialog has closed, which frees the pool thread.
            return null;
        }

        private void InnerStopSplash()
        {
            splash.Close();
        }
    }

    /// <summary>
    /// Wraps start-up of the P2P network and client manager. Initialize must succeed before
    /// P2PClient or P2PNetwork hold usable values; until then both are null.
    /// </summary>
    public class P2PManager
    {
        private P2PNetwork p2pNetwork = null;
        private P2PClientManager p2pmanager = null;
        private P2PListener listener;
        private P2PAdapterListener adptlistener;
        /// <summary>
        /// Starts as None and changes only through the public setter.
        /// </summary>
        private P2PState p2pState = P2PState.None;

        public P2PManager()
        {
        }

        /// <summary>
        /// Any exception is swallowed here, including one raised because Initialize never ran and
        /// p2pNetwork is still null.
        /// </summary>
        public void Dispose()
        {
            try
            {
                P2PClientManager.CleanupParam();
                p2pNetwork.Destroy();
            }// ReSharper disable EmptyGeneralCatchClause
            catch { }
            // ReSharper restore EmptyGeneralCatchClause
        }

        /// <summary>
        /// Returns true only if the network instance exists, Init returns zero or more, and a
        /// client manager is obtained. On any failure it shows one error dialog holding the
        /// collected error text.
        /// </summary>
        public bool Initialize(System.Windows.Forms.Form owner)
        {
            bool ret = true;
            // Failures append to this prefix. For example, Init returning -3 gives "Error code:
            // -3", while an exception replaces the whole text with its message.
            string error = "Error code: ";
            int ilasterr = 0;

            try
            {
                p2pNetwork = P2PNetwork.GetInstance();
                if (p2pNetwork != null)
                {
                    ilasterr = p2pNetwork.Init(Settings.Default.CONFIG_SERVER);
                    if (ilasterr >= 0)
                    {
                        // The debug parameter is set only when the console is enabled, and before
                        // the client manager is fetched.
                        if (LeafConfiguration.Instance.EnableConsole)
                            P2PClientManager.SetParam(P2PClientManager.PARAM_DEBUG, (int)Settings.Default.LOG_LEVEL);

                        p2pmanager = p2pNetwork.getP2PClientManager();
                        if (p2pmanager == null)
                        {
                            error += Settings.Default.P2P_CONNECTION_UNKNOWN_ERROR;
                            ret = false;
                        }
                        else
                        {
                            using (P2PConfigSettings p2pSetts = new P2PConfigSettings(Settings.Default.P2P))
                            {
                                foreach(P2PSetting setting in p2pSetts.P2PSettings)
                                {
                                    // Type 0 values are converted to int and type 1 values are
                                    // passed as strings. Settings of any other type are skipped.
                                    if (setting.Type == 0)
                                        p2pmanager.SetP2PParam(setting.Name, System.Convert.ToInt32(setting.Value));
                                    if (setting.Type == 1)
                                        p2pmanager.SetP2PParam(setting.Name, setting.Value.ToString());
                                }
                                // A settings error shows its own dialog but leaves ret true, so
                                // start-up continues.
                                if (!StringUtils.IsEmpty(p2pSetts.Error))
                                {
                                    SafetyWindowShower<ConnectionErrorForm> shower = new SafetyWindowShower<ConnectionErrorForm>();
                                    shower.Show(owner, TypeIcon.Error, Settings.Default.DEFAULT_CAPTION, p2pSetts.Error);
                                }
                            }
                        }
                    }
                    else
                    {
                        error += ilasterr.ToString();
                        ret = false;
                    }
                }
                else
                {
                    error += Settings.Default.P2P_CONNECTION_UNKNOWN_ERROR;
                    ret = false;
                }
            }
            catch (Exception ex)
            {
                error = ex.Message;
                ret = false;
            }

            if (!ret)
            {
                SafetyWindowShower<ConnectionErrorForm> shower = new SafetyWindowShower<ConnectionErrorForm>();
                shower.Show(owner, TypeIcon.Error, Settings.Default.DEFAULT_CAPTION,
                    Settings.Default.P2P_INIT_ERROR, error);
            }
            // Logged on success and failure alike, after any error dialog has closed.
            LeafConfiguration.Instance.ToConsole("P2P initializing is finished.");
            return ret;
        }

        public P2PNetwork P2PNetwork
        {
            get { return this.p2pNetwork; }
        }

        public P2PClientManager P2PClient
        {
            get { return this.p2pmanager; }
        }

        public P2PListener P2PListener
        {
            get { return this.listener; }
            set { this.listener = value; }
        }

        public P2PAdapterListener P2PAdapterListener
        {
            get { return this.adptlistener; }
            set { this.adptlistener = value; }
        }

        public P2PState P2PState
        {
            get { return this.p2pState; }
            set { this.p2pState = value; }
        }
    }
}
