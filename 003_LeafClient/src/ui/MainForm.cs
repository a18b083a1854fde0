using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

using Leaf.Controls;
using LeafClient.ui.controls;
using LeafClient.ui.helpers;
using LeafModel.p2p;
using NorvaLor;
using NorvaLor.Properties;
using ObdaRa.Utils;
using RallaLix.Model;
using RallaLix.Model.utils.UI;
using Utils.Utils;

namespace LeafClient.ui
{
    /// <summary>
    /// The main window and the hub of the client: it holds the MainPanel, runs the login window and
    /// the sign-in and sign-out, and takes the events posted to it (Update) from the panels, the
    /// remote-control service and the P2P and share callbacks, on any thread.
    /// </summary>
    public class MainForm : Form, IComponents
    {
        private IContainer components = new Container();
        private MainMenu mainMenu;
        private MenuItem miFile;
        private MenuItem miOptions;
        private MenuItem miLogOut;
        private MenuItem miSeparator;
        private MenuItem miExit;
        private MainPanel mainPanel;

        private MainThreadManager mainThreadManager;
        private LoginManager loginManager;
        private SystemTrayNotificationManager trayNotifications;
        private DISPLAY_MODE displayMode = DISPLAY_MODE.LOGON_WINDOW;
        private bool isLoaded = false;
        private bool logInShown = false;
        private int notificationCount = 0;

        private delegate void UpdateDelegate(UIEventArgs args);
        private delegate void LoggedInDelegate(bool signedIn, bool interactive);

        public MainForm()
        {
            mainThreadManager = new MainThreadManager(this);
        }

        #region Initialize
        /// <summary>
        /// Builds the window and its panel, then takes over from the splash. False when the window
        /// could not be built (the error is shown).
        /// </summary>
        public bool IsInitialized(SplashManager splashManager)
        {
            try
            {
                InitializeComponent();
                loginManager = new LoginManager(LeafClientApp.Options);
                trayNotifications = new SystemTrayNotificationManager(this);
                splashManager.SetMainWindow(this);
                return true;
            }
            catch (Exception ex)
            {
                LeafConfiguration.Instance.ToConsole("The main window could not be built: {0}", ex.ToString());
                new SafetyWindowShower<MessageForm>().Show(null, TypeIcon.Error, Settings.Default.DEFAULT_CAPTION,
                    string.Format("{0} {1}", Settings.Default.APP_INIT_ERROR, ex.Message));
                return false;
            }
            finally
            {
                splashManager.StopSplash();
            }
        }

        private void InitializeComponent()
        {
            this.mainMenu = new MainMenu(this.components);
            this.miFile = new MenuItem("&File");
            this.miOptions = new MenuItem("&Options...", new EventHandler(this.miOptions_Click));
            this.miLogOut = new MenuItem("Log &Out", new EventHandler(this.miLogOut_Click));
            this.miSeparator = new MenuItem("-");
            this.miExit = new MenuItem("E&xit", new EventHandler(this.miExit_Click));
            this.miFile.MenuItems.AddRange(new MenuItem[] { this.miOptions, this.miLogOut, this.miSeparator, this.miExit });
            this.mainMenu.MenuItems.Add(this.miFile);
            this.miLogOut.Enabled = false;

            this.mainPanel = new MainPanel(this);
            this.mainPanel.Dock = DockStyle.Fill;

            this.SuspendLayout();
            this.ClientSize = new Size(300, 500);
            this.Controls.Add(this.mainPanel);
            this.Menu = this.mainMenu;
            this.Icon = LeafClient.Properties.Resources.logo;
            this.Name = "MainForm";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = Settings.Default.DEFAULT_CAPTION;
            this.ResumeLayout(false);
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // Mono raises Shown again on every Show(); the sign-in starts on the first only.
            if (isLoaded)
                return;
            isLoaded = true;
            StartLogIn();
        }

        protected override void OnClosed(EventArgs e)
        {
            // Closing the window ends the program; a signed-in user is signed out first.
            if (displayMode == DISPLAY_MODE.Application)
                LogOut();
            base.OnClosed(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (trayNotifications != null)
                    trayNotifications.Dispose();
                if (loginManager != null)
                    loginManager.Dispose();
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Sign in / sign out
        private bool IsSilent
        {
            get { return (LeafClientApp.StartAppType & StartAppType.SilentMode) == StartAppType.SilentMode; }
        }

        /// <summary>
        /// In silent mode the window stays hidden until the service signs a user in. Otherwise the
        /// last user is signed in with the saved password when automatic login is on (in the
        /// registry or by /autologin, and not turned off by /nonautologin), else the login window
        /// is shown.
        /// </summary>
        private void StartLogIn()
        {
            if (IsSilent)
            {
                Hide();
                return;
            }

            bool auto = (LeafClientApp.StartAppType & StartAppType.AutomaticLogin) == StartAppType.AutomaticLogin
                || (loginManager.AutoLogIn && (LeafClientApp.StartAppType & StartAppType.NoAutomaticLogin) != StartAppType.NoAutomaticLogin);
            string lastUser = ((LeafBaseRegistry)LeafConfiguration.Instance.LeafRegistry).LastUser;
            Hashtable users = DBConnection.Instance.GetUsers();
            if (auto && users.ContainsKey(lastUser))
                LogIn(lastUser, ((PackPswd)users[lastUser]).Pswd, false);
            else
                ShowLogIn();
        }

        /// <summary>
        /// The login window; giving it up ends the program, unless a sign-in from elsewhere (the
        /// remote-control service) closed it.
        /// </summary>
        private void ShowLogIn()
        {
            Hide();
            logInShown = true;
            DialogResult result = loginManager.ShowLogIn(this);
            logInShown = false;
            if (result == DialogResult.OK)
                LogIn(loginManager.UserId, loginManager.Password, true);
            else if (displayMode != DISPLAY_MODE.Application)
                Close();
        }

        /// <summary>
        /// Signs in on a pool thread while the login locker is locked; LoggedIn finishes on the
        /// window's thread.
        /// </summary>
        private void LogIn(string userId, string password, bool interactive)
        {
            LeafClientApp.Locker.LoginLocker.IsLocked = true;
            ThreadPool.QueueUserWorkItem(delegate
            {
                bool signedIn = false;
                try
                {
                    signedIn = mainThreadManager.LogIn(userId, password);
                }
                catch (Exception ex)
                {
                    LeafConfiguration.Instance.ToConsole("Signing in threw: {0}", ex.ToString());
                }
                BeginInvoke(new LoggedInDelegate(LoggedIn), signedIn, interactive);
            });
        }

        private void LoggedIn(bool signedIn, bool interactive)
        {
            if (signedIn)
            {
                // The choices of the login window (remember the ID and password) are kept only
                // for a sign-in that succeeded.
                if (interactive)
                    loginManager.SaveSettings();
                Text = string.Format("{0} - {1}", Settings.Default.DEFAULT_CAPTION, LeafConfiguration.Instance.UserSettings.Name);
                SetDisplayMode(DISPLAY_MODE.Application);
                if (logInShown)
                    loginManager.CloseLogIn();
                if (!IsSilent)
                {
                    Show();
                    Activate();
                }
            }
            LeafClientApp.Locker.LoginLocker.IsLocked = false;

            if (!signedIn && !IsSilent)
            {
                new SafetyWindowShower<MessageForm>().Show(this, TypeIcon.Error, Settings.Default.LOGINERROR_CAPTION,
                    mainThreadManager.ErrorText);
                // A refused sign-in from elsewhere leaves an open login window as it was.
                if (!logInShown)
                    ShowLogIn();
            }
        }

        /// <summary>
        /// Signs out to the logon: the panel goes back to its start-up state (its networks cleared),
        /// the P2P engine stops, and the login window comes back (not in silent mode).
        /// </summary>
        private void LogOut()
        {
            LeafClientApp.Locker.LogOutLocker.IsLocked = true;
            mainPanel.MPUpdate(new UIEventArgs((int)LocalP2PMessages.ClearNetworkList));
            SetDisplayMode(DISPLAY_MODE.StartUp);
            mainThreadManager.LogOut();
            trayNotifications.ClearNotifications();
            Text = Settings.Default.DEFAULT_CAPTION;
            SetDisplayMode(DISPLAY_MODE.LOGON_WINDOW);
            LeafClientApp.Locker.LogOutLocker.IsLocked = false;
        }

        private void SetDisplayMode(DISPLAY_MODE mode)
        {
            displayMode = mode;
            miLogOut.Enabled = mode == DISPLAY_MODE.Application;
            mainPanel.LogStateChanged();
        }
        #endregion

        #region Update
        /// <summary>
        /// Takes an event from any thread and handles it on the window's thread: the requests of
        /// EventType and EventMessages here, every other event in the MainPanel. The login and
        /// logout lockers are locked before this returns, so a caller waiting on them waits for
        /// the sign-in or sign-out asked for.
        /// </summary>
        public virtual void Update(UIEventArgs args)
        {
            if (InvokeRequired)
            {
                if (args.MsgId == EventType.NonInteractiveLogin)
                    LeafClientApp.Locker.LoginLocker.IsLocked = true;
                if (args.MsgId == EventType.TriggerLogOut && displayMode == DISPLAY_MODE.Application)
                    LeafClientApp.Locker.LogOutLocker.IsLocked = true;
                BeginInvoke(new UpdateDelegate(Update), args);
                return;
            }

            switch (args.MsgId)
            {
                case EventType.ChangeVisibilityWithoutFocus:
                    if ((bool)args.hash["visible"])
                        Visible = true;
                    else
                        Hide();
                    break;

                case EventType.ForceOptionForm:
                    loginManager.ShowOptions(this, TabFocus.AppSett);
                    break;

                case EventType.ChangeClientStatus:
                case EventType.ExitFromApplication:
                    LeafClientApp.ExitAppType = ExitAppType.Close;
                    Close();
                    break;

                case EventType.NonInteractiveLogin:
                    if (displayMode == DISPLAY_MODE.LOGON_WINDOW)
                        LogIn((string)args.hash["userid"], (string)args.hash["password"], false);
                    else
                        LeafClientApp.Locker.LoginLocker.IsLocked = false;
                    break;

                case EventType.TriggerLogOut:
                    if (displayMode == DISPLAY_MODE.Application)
                    {
                        LogOut();
                        if (!IsSilent)
                            BeginInvoke(new MethodInvoker(ShowLogIn));
                    }
                    break;

                case (int)EventMessages.UISetEnableMenuAndToolStrip:
                    miOptions.Enabled = (bool)args.hash["Enable"];
                    break;

                default:
                    mainPanel.MPUpdate(args);
                    break;
            }
        }
        #endregion

        #region Menu
        private void miOptions_Click(object sender, EventArgs e)
        {
            loginManager.ShowOptions(this, TabFocus.AppSett);
        }

        private void miLogOut_Click(object sender, EventArgs e)
        {
            Update(new UIEventArgs(EventType.TriggerLogOut));
        }

        private void miExit_Click(object sender, EventArgs e)
        {
            Update(new UIEventArgs(EventType.ExitFromApplication));
        }
        #endregion

        #region Public
        public bool IsLoaded
        {
            get { return isLoaded; }
        }

        public DISPLAY_MODE DISPLAY_MODE
        {
            get { return displayMode; }
        }

        /// <summary>
        /// The networks and members the main panel shows.
        /// </summary>
        public IData Data
        {
            get { return mainPanel; }
        }

        public MainThreadManager MainThreadManager
        {
            get { return mainThreadManager; }
        }

        public IContainer Components
        {
            get { return components; }
        }

        /// <summary>
        /// Shows text in the tray notification window, when notifications are on. The key names
        /// the kind; each notification is an item of its own (the list refuses a marker it holds).
        /// </summary>
        public void AddSystemTrayNotification(string key, string text)
        {
            if (LeafClientApp.Options.EnableNotificatioin)
                trayNotifications.AddNotification(string.Format("{0}#{1}", key, ++notificationCount), text);
        }
        #endregion
    }
}
