/*
 * Lets outside callers drive the running client through a service object. Each member first checks
 * whether the main window is a loaded MainForm, or whether it has left the logon display mode. It
 * then either posts a UIEventArgs event to that form's Update method or reads the form's Data.
 * Login, logout and peer-to-peer calls wait on the shared lockers in LeafClientApp.Locker, so they
 * act only after pending login, logout or connection work has finished. Command strings are split
 * into key/value pairs by StringUtils.ParseURL and routed to an exit event, LogIn or GetPeers.
 * Several query members catch exceptions, log them to the console and return false or an empty
 * string instead.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

using RallaLix.Model;
using RallaLix.Model.utils;
using RallaLix.Model.utils.UI;
using NorvaLor.Properties;

using Leaf.Controls;
using LeafShareContainer;
using RallaLix.Model.Collection;
using ObdaRa.Utils;
using LeafClient.ui;
using LeafClient.ui.controls;
using ModelSettings = RallaLix.Model.Properties.Settings;

namespace LeafClient.Services.LeafService
{
    /// <summary>
    /// Adds to BaseLeafService the handlers that act on the client's main window and its network
    /// data.
    /// </summary>
    public class LeafService : BaseLeafService, ILeafService
    {   

        #region Initialize Leaf Service
        public LeafService()
        {
            // The public name is assigned first, and only then is the base start-up routine
            // called.
            objectName = LeafBaseConfiguration.PublicLeafName;
            InitializeLifeStart();
        }
        #endregion

        #region Force To Activate Main Window
        /// <summary>
        /// Force to activate main window and display existing running instance
        /// </summary>
        /// <param name="currentinstance">current running instance , this is the exe used in new instance</param>
        /// 
        public override void ActivateWindow(string currentinstance)
        {
            // Acts only when a loaded MainForm exists; while the main window is null or another
            // form, the call does nothing.
            if (LeafClientApp.MainWindow != null
                && LeafClientApp.MainWindow is MainForm
                && (LeafClientApp.MainWindow as MainForm).IsLoaded)
            {
                // Shows the window through the no-focus visibility event, then pops a warning
                // whose text is LEAF_ALREADY_RUNNING formatted with the exe name passed in.
                UIEventArgs uievent = new UIEventArgs(EventType.ChangeVisibilityWithoutFocus);
                uievent.hash["visible"] = true;
                (LeafClientApp.MainWindow as MainForm).Update(uievent);

                // The message box is owned by the main window, so it appears over the window that
                // was just made visible.
                SafetyWindowShower<MessageForm> s = new SafetyWindowShower<MessageForm>();
                s.Show(LeafClientApp.MainWindow, TypeIcon.Exclamation, Settings.Default.DEFAULT_CAPTION, string.Format(Settings.Default.LEAF_ALREADY_RUNNING, currentinstance));
            }
        }

        /// <summary>
        /// Hide and Show Leaf Main Window
        /// </summary>
        /// 
        public void HideShowWindow()
        {

            if (LeafClientApp.MainWindow != null
                && LeafClientApp.MainWindow is MainForm
                && (LeafClientApp.MainWindow as MainForm).IsLoaded)
            {
                UIEventArgs uievent = new UIEventArgs(EventType.ChangeVisibilityWithoutFocus);
                // Inverts the current visibility: a visible window is asked to hide and a hidden
                // one to show, using the same no-focus event as ActivateWindow.
                if (LeafClientApp.MainWindow.Visible)
                {
                    uievent.hash["visible"] = false;
                }
                else
                {
                    uievent.hash["visible"] = true;
                }

                (LeafClientApp.MainWindow as MainForm).Update(uievent);
            }
        }

        #endregion

        #region Force To Show Share Folder Settings
        /// <summary>
        /// Force to show ShareEditorDlg
        /// </summary>
        /// <param name="hWnd">parent windows</param>
        /// <param name="selectShare">select shared folder name</param>
        public void ShowShareFolderDlg(long hWnd, string selectShare)
        {
            // Traces entry, the requested share name and the main window's description, or an
            // empty line when there is no main window.
            Configuration.Instance.ToConsole("********ShowShareFolderDlg In*********");
            Configuration.Instance.ToConsole(selectShare);
            Configuration.Instance.ToConsole(LeafClientApp.MainWindow != null ? LeafClientApp.MainWindow.ToString() : string.Empty);

            // The live network list is passed only when a share name is given and a loaded
            // MainForm exists; otherwise the editor gets an empty ReadOnlyNetworkCollection.
            if (selectShare != string.Empty
                && LeafClientApp.MainWindow != null
                && LeafClientApp.MainWindow is MainForm
                && (LeafClientApp.MainWindow as MainForm).IsLoaded)
            {
                // The caller's window handle is wrapped as an IntPtr so the dialog opens with that
                // window as its parent.
                SCManager.FShareEditorDlg(new Win32Window(new IntPtr(hWnd)), selectShare, (LeafClientApp.MainWindow as MainForm).Data.Networks);
            }
            else
            {
                SCManager.FShareEditorDlg(new Win32Window(new IntPtr(hWnd)), selectShare, new ReadOnlyNetworkCollection());
            }
            
            // Logged after the dialog call returns.
            Configuration.Instance.ToConsole("********ShowShareFolderDlg Out*********");
        }
        #endregion

        #region Force to Show Options form
        public override void ShowOptions()
        {
            // Without a loaded MainForm the request is dropped silently.
            if (LeafClientApp.MainWindow != null
                && LeafClientApp.MainWindow is MainForm
                && (LeafClientApp.MainWindow as MainForm).IsLoaded)
            {
                // The options form is opened by the main form itself, in response to this event.
                UIEventArgs uievent = new UIEventArgs(EventType.ForceOptionForm);
                (LeafClientApp.MainWindow as MainForm).Update(uievent);    
            }
        }
        #endregion

        #region Close Client Application
        /// <summary>
        /// Close Leaf Application
        /// </summary>
        public void CloseClient()
        {
            // The status-change event is built up front but is posted only when a loaded MainForm
            // exists.
            UIEventArgs uievent = new UIEventArgs(EventType.ChangeClientStatus);

            if (LeafClientApp.MainWindow != null
                && LeafClientApp.MainWindow is MainForm
                && (LeafClientApp.MainWindow as MainForm).IsLoaded)
            {
                (LeafClientApp.MainWindow as MainForm).Update(uievent);
            }
        }

        /// <summary>
        /// True only when both conditions hold; a main window that is any other form type gives
        /// false.
        /// </summary>
        public override bool IsReady
        {
            get
            {
                // False while MainWindow is null or still the splash.
                return LeafClientApp.MainWindow is MainForm && (LeafClientApp.MainWindow as MainForm).IsLoaded;
               
            }
        }

        #endregion

        #region Start Leaf client command

        /// <summary>
        /// Start using start Leaf command
        /// </summary>
        /// <param name="command">
        /// command pattern received from application having $startleaf option
        /// </param>
        public override object RunCommand(string command)
        {
            // Keys are checked in order: exit wins over start, and start needs the user name and
            // password keys together. For example, a command with StartLeaf and UserName but no
            // Password skips login, then returns false unless it also carries the GetPeers key.
            Dictionary<string, string> urlParam = StringUtils.ParseURL(command);

            //if option in command is exit leaf
            if (urlParam.ContainsKey(ModelSettings.Default.ExitLeaf))
            {
                (LeafClientApp.MainWindow as MainForm).Update(new UIEventArgs(EventType.ExitFromApplication));
                // Returns right after posting the exit event; it does not wait for the application
                // to close.
                return true;
            }
            //got start leaf option
            //if option is to log in & having all argument
            else if (urlParam.ContainsKey(ModelSettings.Default.StartLeaf)
                && urlParam.ContainsKey(ModelSettings.Default.UserName)
                && urlParam.ContainsKey(ModelSettings.Default.Password))
            {
                // Takes the values straight from the parsed command and returns the bool from the
                // two-argument LogIn.
                return LogIn(urlParam[ModelSettings.Default.UserName], urlParam[ModelSettings.Default.Password]);
            }
            else if (urlParam.ContainsKey(ModelSettings.Default.GetPeers))
            {
                // This branch returns the peer string, while the others return bools, so callers
                // must check the type of the result.
                return GetPeers();
            }
            else
            {
                // Also reached when the command carries none of the known keys.
                return false;
            }

        }
        #endregion

        #region Open Specific URL

        public override bool OpenURL(string url)
        {
            // StartExplorer's error message is collected here but not returned; only success or
            // failure is reported.
            string sErrMsg = string.Empty;
            // The URL is normalised by PrepareURL before being handed to StartExplorer.
            url = StringUtils.PrepareURL(url);
            
            if (!Utils.Utils.LeafConfiguration.Instance.StartExplorer(url, out sErrMsg))
            {
               return false;
            }
            return true;
        }


        #endregion

        #region Login
        /// <summary>
        /// Check Login of Leaf Client
        /// </summary>
        /// <returns></returns>
        public override bool IsLogIn()
        {
            try
            {
                // Only the logon display mode counts as logged out. A null main window skips the
                // check and reports true. A main window that is not a MainForm makes the cast
                // null, the property access throws, and the catch returns false.
                if (LeafClientApp.MainWindow != null && (LeafClientApp.MainWindow as MainForm).DISPLAY_MODE == DISPLAY_MODE.LOGON_WINDOW)
                    return false;
                else
                    return true;
            }
            catch (Exception ex)
            {
                Configuration.Instance.ToConsole("IsLogIn threw exception - {0}", ex.Message);
                return false;
            }
        }

        public override bool LogIn(string url)
        {
            // Missing user name or password keys become empty strings rather than failing the
            // dictionary lookup.
            Dictionary<string, string> urlParam = StringUtils.ParseURL(url);
            return LogIn(
                urlParam.ContainsKey(ModelSettings.Default.UserName) ? urlParam[ModelSettings.Default.UserName] : string.Empty,
                urlParam.ContainsKey(ModelSettings.Default.Password) ? urlParam[ModelSettings.Default.Password] : string.Empty
                );
        }

        /// <summary>
        /// Call Login dialog for Leaf Client
        /// </summary>
        public override bool LogIn(string username, string password)
        {
            // Waits first for any logout and then for any login still running, so the display mode
            // read next reflects a settled state.
            try
            {
                // check thread for logout is finished
                LeafClientApp.Locker.LogOutLocker.Check();
                // check thread for login is finished
                LeafClientApp.Locker.LoginLocker.Check();

                //check leaf status is log in window or not
                if (LeafClientApp.MainWindow != null && (LeafClientApp.MainWindow as MainForm).DISPLAY_MODE == DISPLAY_MODE.LOGON_WINDOW)
                {
                    // Credentials reach the form as a non-interactive login event; the LoginLocker
                    // check after Update waits for that attempt before the mode is read again.
                    UIEventArgs uievent = new UIEventArgs(EventType.NonInteractiveLogin);
                    uievent.hash["userid"] = username;
                    uievent.hash["password"] = password;
                    (LeafClientApp.MainWindow as MainForm).Update(uievent);

                    // check thread for login is finished
                    LeafClientApp.Locker.LoginLocker.Check();
                }
                else
                {
                    // check leaf status is already logged in and it is used for log in.
                    return true;
                }
                //after doing login try to check whether client is logged in or not
                if (LeafClientApp.MainWindow != null && (LeafClientApp.MainWindow as MainForm).DISPLAY_MODE != DISPLAY_MODE.LOGON_WINDOW)
                {
                    // check leaf status is already logged in
                    return true;
                }
                else
                {
                    // check leaf status is log in window that mean log in failed
                    return false;
                }
            }
            catch (Exception ex)
            {
                Configuration.Instance.ToConsole("LogIn threw exception - {0}", ex.Message);
                return false;
            }
        }
        #endregion

        #region Check P2P

        public override bool IsP2PConnect(string sharename)
        {
            try
            {
                // A logged-in MainForm is required; the logon mode or a null window gives false at
                // once.
                if (LeafClientApp.MainWindow != null && (LeafClientApp.MainWindow as MainForm).DISPLAY_MODE != DISPLAY_MODE.LOGON_WINDOW)
                {
                    // GetIP pulls an address out of the share name. An empty result returns false
                    // without asking VerefyConnection.
                    string ipAddress = StringUtils.GetIP(sharename);
                    if (ipAddress != string.Empty && (LeafClientApp.MainWindow as MainForm).Data.VerefyConnection(ipAddress))
                        return true;
                    else
                        return false;
                }
                else
                    return false;
            }
            catch (Exception ex)
            {
                Configuration.Instance.ToConsole("IsP2PStarted threw exception - {0}", ex.Message);
                return false;
            }
        }

        #endregion

        #region p2p connection
        /// <summary>
        /// Check P2P connection and P2PConnect It
        /// </summary>
        public override bool P2PConnect(string sharename)
        {
            try
            {
                // Start and stop times are logged; the finally block writes the stop line on every
                // exit path.
                Configuration.Instance.ToConsole("Start of P2PConnect to remote PC - {0}", DateTime.Now.ToString());
                // Waits for any logout in progress so the display-mode check below sees its
                // result.
                LeafClientApp.Locker.LogOutLocker.Check();

                if (LeafClientApp.MainWindow != null && (LeafClientApp.MainWindow as MainForm).DISPLAY_MODE != DISPLAY_MODE.LOGON_WINDOW)
                {
                    string ipAddress = StringUtils.GetIP(sharename);
                    // Returns early when the address already verifies, so no new connects are
                    // started.
                    if (ipAddress != string.Empty && (LeafClientApp.MainWindow as MainForm).Data.VerefyConnection(ipAddress))
                        return true;

                    // Otherwise every network gets a p2pConnect call with flags true, false. Data
                    // is cast through object to MainPanel to reach that method.
                    ReadOnlyNetworkCollection list = (LeafClientApp.MainWindow as MainForm).Data.Networks;
                    foreach (INetworkBase network in list)
                    {
                        ((MainPanel)(object)(LeafClientApp.MainWindow as MainForm).Data).p2pConnect((INetwork)network, true, false);
                    }

                    // Waits for the p2p connects started in the loop above before checking the
                    // address again. Without this wait the final check would run before any
                    // connection could finish, and it would report false. The locker is taken
                    // here, ahead of the connection driver's next pass, which releases it once
                    // no member has a task left.
                    LeafClientApp.Locker.P2PLocker.IsLocked = true;
                    LeafClientApp.Locker.P2PLocker.Check();

                    // The same address test as the early check, now run after the connection pass
                    // has finished.
                    return ipAddress != string.Empty && (LeafClientApp.MainWindow as MainForm).Data.VerefyConnection(ipAddress);
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                Configuration.Instance.ToConsole("P2PConnect threw exception - {0}", ex.Message);
                return false;
            }
            finally
            {
                Configuration.Instance.ToConsole("Stop of P2PConnect to remote PC - {0}", DateTime.Now.ToString());
            }
        }

        public void LogOut()
        {
            try
            {
                // Acts only when a MainForm is past the logon mode; otherwise nothing is sent.
                if (LeafClientApp.MainWindow != null 
                    && LeafClientApp.MainWindow is MainForm
                    && (LeafClientApp.MainWindow as MainForm).DISPLAY_MODE != DISPLAY_MODE.LOGON_WINDOW)
                {
                    Utils.Utils.LeafConfiguration.Instance.ToConsole("Logout from user.");
                    (LeafClientApp.MainWindow as MainForm).Update(new UIEventArgs(EventType.TriggerLogOut));

                    // Waits on LogOutLocker, so the method returns only after the logout started
                    // by the event has finished.
                    LeafClientApp.Locker.LogOutLocker.Check();
                }
            }
            finally
            {
                // There is no catch, so exceptions reach the caller. The success line is still
                // written on every exit, including when no logout event was sent.
                Utils.Utils.LeafConfiguration.Instance.ToConsole("Logout is Successful.");
            }
        }

        public bool P2PDisconnect(string userId)
        {
            bool Result = false;
            try
            {
                //1.force to login 
                LeafClientApp.Locker.LoginLocker.Check();
                // Waits for pending login and then logout before reading the display mode.
                LeafClientApp.Locker.LogOutLocker.Check();
                // The given id is mapped through GetLeafUserId before it is compared with network
                // owners.
                userId = Utils.Utils.LeafConfiguration.Instance.GetLeafUserId(userId);

                if (LeafClientApp.MainWindow != null
                    && LeafClientApp.MainWindow is MainForm
                    && (LeafClientApp.MainWindow as MainForm).DISPLAY_MODE != DISPLAY_MODE.LOGON_WINDOW)
                {
                    Utils.Utils.LeafConfiguration.Instance.ToConsole("p2p disconnection from owner of network - {0}.", userId);
                    //All p2p will be closed under the original leaf username
                    ReadOnlyNetworkCollection list = (LeafClientApp.MainWindow as MainForm).Data.Networks;
                    // The loop variable is typed INetwork, so each collection item is cast to that
                    // interface as it is read.
                    foreach (INetwork network in list)
                    {
                        // Only networks owned by that user and named DefaultFBNetworkName are
                        // targeted. p2pConnect is called with false as its second flag here, where
                        // P2PConnect passes true.
                        if (network.NetworkOwner == userId && network.NetworkName == Utils.Utils.LeafConfiguration.Instance.DefaultFBNetworkName)
                        {
                            ((MainPanel)(object)(LeafClientApp.MainWindow as MainForm).Data).p2pConnect(network, false, false);
                        }
                    }
                    
                    // True whenever the form is logged in, even if no network matched the owner
                    // and name.
                    Result = true;
                }
                else
                {
                    Result = false;
                }
                
            }
            finally
            {
                // No catch here either: exceptions reach the caller after this line is logged, and
                // Result is not returned.
                Utils.Utils.LeafConfiguration.Instance.ToConsole("P2P disconnection is successful.");
            }
            return Result;
        }

        public string GetPeers()
        {
            try
            {
                // Start and stop times bracket the call; the stop line comes from the finally
                // block on every path.
                Utils.Utils.LeafConfiguration.Instance.ToConsole("Start of GetPeers - {0}", DateTime.Now.ToString());
                // Waits for a logout in progress; a client that has since reached the logon mode
                // returns an empty string.
                LeafClientApp.Locker.LogOutLocker.Check();

                if (LeafClientApp.MainWindow != null && (LeafClientApp.MainWindow as MainForm).DISPLAY_MODE != DISPLAY_MODE.LOGON_WINDOW)
                {
                    StringBuilder sb = new StringBuilder();

                    // Waits for any running p2p connection pass so the contact states read below
                    // are settled.
                    LeafClientApp.Locker.P2PLocker.Check();
                    
                    // Each connected contact adds truncated user ID, "&", IP and ","; two contacts
                    // give "u1&ip1,u2&ip2," before the trailing comma is trimmed.
                    foreach (INetworkBase network in (LeafClientApp.MainWindow as MainForm).Data.Networks)
                    {
                        foreach (IContactBase contact in network.Contacts)
                        {
                            if (contact.IsConnected)
                            {
                                sb.Append(StringUtils.TruncateUserID(contact.UserID));
                                sb.Append("&");
                                sb.Append(contact.IP);
                                sb.Append(",");
                            }
                        }
                    }
                    //To Remove last comma from returning string
                    if (sb.Length > 1)
                        sb.Length -= 1;
                
                    // Empty when no contact in any network is connected.
                    return sb.ToString();
                }
                else
                    return string.Empty;
            }
            catch (Exception ex)
            {
                // An exception returns the same empty string as the logged-out case, so callers
                // cannot tell the two apart from the result alone.
                Configuration.Instance.ToConsole("GetPeers threw exception - {0}", ex.Message);
                return string.Empty;
            }
            finally
            {
                Configuration.Instance.ToConsole("Stop of GetPeers - {0}", DateTime.Now.ToString());
            }
        }
        #endregion
    }
}
