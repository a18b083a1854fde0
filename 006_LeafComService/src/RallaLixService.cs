/*
 * Exposes a COM object whose calls find, launch or drive a separate application through .NET
 * Remoting. On construction it loads the configuration and registers an HTTP remoting channel that
 * listens only on loopback. Each public entry point first obtains a remote proxy of
 * ILeafBaseService, either by connecting to a running instance or by starting the executable and
 * polling until it answers. The proxy is stored in the shared rt field, which the private
 * *Internal task methods then read. The interactive overloads run each step (initialize, log in,
 * connect, open or run) behind a progress form and stop as soon as a step returns Abort.
 */
using System;
using System.Net;
using System.Windows.Forms;
using System.Diagnostics;
using System.Collections;
using System.Threading;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Http;
using System.Security.Permissions;
using System.Runtime.Serialization.Formatters;
using RallaLix.Model;
using RallaLix.Model.utils;
using RallaLix.Model.utils.UI;

using RallaLix.Model.Properties;
using NorvaLor;
using ResourceSettings = NorvaLor.Properties.Settings;

using Leaf.Controls;

namespace LeafComService
{
    using utils = RallaLix.Model.utils;
    /// <summary>
    /// ClassInterfaceType.None gives COM clients no generated class interface, so only the
    /// implemented interfaces are reachable. ComSourceInterfaces publishes IRallaLixServiceEvents
    /// as the outgoing event interface.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None),
     ComSourceInterfaces(typeof(IRallaLixServiceEvents))]
    public class RallaLixService : ContextBoundObject, IRallaLixService, IRallaLixServiceEvents_Event, IDisposable, RallaLix.Model.utils.IObjectSafety
    {
        /// <summary>
        /// Number of connection attempts WaitForProcessReading makes after launching the
        /// executable. Each failed attempt is followed by a 5 second sleep, so the wait can last
        /// about 50 seconds.
        /// </summary>
        private const int ReiterationNumber = 10;

        /// <summary>
        /// Remote proxy shared by every entry point. It is overwritten on each call and read by the
        /// *Internal methods, so those methods act on whatever instance the most recent call
        /// obtained.
        /// </summary>
        private ILeafBaseService rt;
        /// <summary>
        /// Channel registered in Initialize and unregistered in Dispose.
        /// </summary>
        private HttpChannel client;

        /// <summary>
        /// Errors from Initialize are not rethrown, so the COM object is still created even without
        /// a channel. The exception message and stack trace are shown in a window with no owner
        /// (handle 0).
        /// </summary>
        public RallaLixService()
        {
            try
            {
                Initialize();
            }
            catch (Exception ex)
            {
                new SafetyWindowShower<MessageForm>().Show(new Win32Window(new IntPtr(0)), utils.UI.TypeIcon.ERROR, ResourceSettings.Default.DEFAULT_CAPTION,
                    string.Concat(ex.Message, ", ", ex.StackTrace));
            }
        }

        /// <summary>
        /// The finalizer reuses Dispose so that the channel is unregistered even if no client calls
        /// Dispose. Dispose clears client, so a second call does nothing.
        /// </summary>
        ~RallaLixService()
        {
            Dispose();
        }

        private void Initialize()
        {
            // Created before anything that can throw, so RunCommand's finally block has an event
            // object to trigger even when channel setup fails.
            extendedDalvaViaServiceEvents = new ExtendedDalvaViaServiceDelegate();

            Configuration.Initialize(false);

            // inits channel
            SoapServerFormatterSinkProvider provider =
                new SoapServerFormatterSinkProvider();
            // Low filter level limits SOAP deserialization on the server side to the basic type
            // set.
            provider.TypeFilterLevel = TypeFilterLevel.Low;
            IClientChannelSinkProvider clientProvider = new SoapClientFormatterSinkProvider();

            IDictionary props = new Hashtable();
            props["name"] = LeafComService.Properties.Settings.Default.ServiceName;
            // Port 0 lets the system pick a free port. bindTo loopback keeps the listener
            // reachable only from the local machine.
            props["port"] = 0;
            props["bindTo"] = IPAddress.Loopback.ToString();

            // search channel name not used
            int counter = 0;
            // Channel names must be unique in ChannelServices, so the loop tries ServiceName_0,
            // ServiceName_1 and so on until none matches. For example, with "S_0" and "S_1"
            // already registered, the first pass matches S_0, the second matches S_1, and the
            // third settles on "S_2".
            bool wasFound = true;
            while(wasFound)
            {
                wasFound = false;
                props["name"] = GetChannelName(LeafComService.Properties.Settings.Default.ServiceName, counter);
                foreach (IChannel channel in ChannelServices.RegisteredChannels)
                    if (channel.ChannelName.Equals(props["name"].ToString()))
                    {
                        counter++;
                        wasFound = true;
                        break;
                    }
            }

            client = new HttpChannel(
                (IDictionary) props,
                (IClientChannelSinkProvider) clientProvider,
                (IServerChannelSinkProvider) provider);

            // Registering a duplicate name would throw, which is why the search loop above runs
            // first.
            ChannelServices.RegisterChannel(client);
        }

        /// <summary>
        /// Produces names such as "Name_3" for defName "Name" and index 3.
        /// </summary>
        private string GetChannelName(string defName, int index)
        {
            return string.Format(@"{0}_{1}", defName, index);
        }

        #region COM service

        #region IRallaLixService Members

        /// <summary>
        /// Interactive open without a return value. The true argument lets InitializeLeafClient
        /// start the executable. Login passes uri itself as the state, so LogInInternal takes its
        /// string branch. IsLogIn is checked again after login, so a failed login skips the connect
        /// step and ends at COULD_NOT_CONNECT.
        /// </summary>
        public void OpenURL(long hwnd, string uri)
        {
            try
            {
                SafetyWindowShower<ProgressForm> pf = new SafetyWindowShower<ProgressForm>();
                utils.UI.DialogResultExt<object> dr = (utils.UI.DialogResultExt<object>)pf.Show(new Win32Window(new IntPtr(hwnd)), utils.UI.TypeIcon.INFORMATION,
                    ResourceSettings.Default.INITIALIZING_CAPTION, ResourceSettings.Default.INITIALIZING, new utils.UI.TaskDelegate(InitializeLeafClient), true);
                // ProgressForm runs the given task; its return value is read back from
                // ExtendedResult. Abort ends the whole operation silently.
                if (dr.DialogResult == DialogResult.Abort)
                    return;
                
                rt = (ILeafBaseService)dr.ExtendedResult;
                if (rt != null)
                {
                    if (!rt.IsLogIn())
                    {
                        if (DialogResult.Abort == pf.Show(new Win32Window(new IntPtr(hwnd)), utils.UI.TypeIcon.INFORMATION,
                            ResourceSettings.Default.REGISTERING_CAPTION, ResourceSettings.Default.REGISTERING,
                            new utils.UI.TaskDelegate(LogInInternal), uri).DialogResult)
                            return;
                    }

                    // The connect step runs only once a session exists. It is skipped when the uri
                    // already has a peer connection.
                    if (rt.IsLogIn() && !rt.IsP2PConnect(uri))
                    {
                        if (DialogResult.Abort == pf.Show(new Win32Window(new IntPtr(hwnd)), utils.UI.TypeIcon.INFORMATION,
                            ResourceSettings.Default.CONNECTING_CAPTION, ResourceSettings.Default.CONNECTING,
                            new utils.UI.TaskDelegate(P2PConnectInternal), uri).DialogResult)
                            return;
                    }

                    if (rt.IsP2PConnect(uri))
                    {
                        dr = (utils.UI.DialogResultExt<object>)pf.Show(new Win32Window(new IntPtr(hwnd)), utils.UI.TypeIcon.INFORMATION,
                            ResourceSettings.Default.OPENING_CAPTION, ResourceSettings.Default.OPENING,
                            new utils.UI.TaskDelegate(OpenURLInternal), uri);

                        // OpenURLInternal returns false both on failure and when the proxy throws,
                        // so either case shows BAD_CONNECTED_URL.
                        if (!(bool)dr.ExtendedResult)
                        {
                            new SafetyWindowShower<MessageForm>().Show(new Win32Window(new IntPtr(hwnd)), utils.UI.TypeIcon.ERROR, ResourceSettings.Default.DEFAULT_CAPTION,
                                ResourceSettings.Default.BAD_CONNECTED_URL);
                        }

                        return;
                    }
                    else
                    {
                        new SafetyWindowShower<MessageForm>().Show(new Win32Window(new IntPtr(hwnd)), utils.UI.TypeIcon.ERROR, ResourceSettings.Default.DEFAULT_CAPTION,
                            ResourceSettings.Default.COULD_NOT_CONNECT);
                    }
                }
                else if (System.Environment.OSVersion.Version.Major >= 6)
                {
                    new SafetyWindowShower<MessageForm>().Show(new Win32Window(new IntPtr(hwnd)), utils.UI.TypeIcon.ERROR, ResourceSettings.Default.DEFAULT_CAPTION,
                        ResourceSettings.Default.COULD_NOT_INITIALIZE_VISTA);
                }
                else
                {
                    new SafetyWindowShower<MessageForm>().Show(new Win32Window(new IntPtr(hwnd)), utils.UI.TypeIcon.ERROR, ResourceSettings.Default.DEFAULT_CAPTION,
                        ResourceSettings.Default.COULD_NOT_INITIALIZE);
                }
            }
            catch (Exception)
            {
                new SafetyWindowShower<MessageForm>().Show(new Win32Window(new IntPtr(hwnd)), utils.UI.TypeIcon.ERROR, ResourceSettings.Default.DEFAULT_CAPTION,
                    ResourceSettings.Default.COULD_NOT_CONNECT);
            }
        }

        /// <summary>
        /// Overload that asks before logging in and before connecting, and reports the outcome.
        /// Answering anything but Yes, or any Abort, returns false. The credentials travel to
        /// LogInInternal in a Hashtable keyed "username" and "password". It returns true only after
        /// OpenURLInternal reports success.
        /// </summary>
        public bool OpenURL(long hwnd, string uri, string username, string password)
        {
            try
            {
                SafetyWindowShower<ProgressForm> pf = new SafetyWindowShower<ProgressForm>();
                utils.UI.DialogResultExt<object> dr = (utils.UI.DialogResultExt<object>)pf.Show(new Win32Window(new IntPtr(hwnd)), utils.UI.TypeIcon.INFORMATION,
                    ResourceSettings.Default.INITIALIZING_CAPTION, ResourceSettings.Default.INITIALIZING, new utils.UI.TaskDelegate(InitializeLeafClient), true);
                if (dr.DialogResult == DialogResult.Abort)
                    return false;

                rt = (ILeafBaseService)dr.ExtendedResult;
                if (rt != null)
                {
                    Hashtable logInData = null;

                    if (!rt.IsLogIn())
                    {
                        if (DialogResult.Yes != new SafetyWindowShower<QuestionForm>().Show(new Win32Window(new IntPtr(hwnd)), utils.UI.TypeIcon.QUESTION,
                              ResourceSettings.Default.DEFAULT_CAPTION, ResourceSettings.Default.WOULD_YOU_LIKE_TO_LOGIN).DialogResult)
                            return false;

                        logInData = new Hashtable();
                        logInData["username"] = username;
                        logInData["password"] = password;

                        if (DialogResult.Abort == pf.Show(new Win32Window(new IntPtr(hwnd)), utils.UI.TypeIcon.INFORMATION,
                          ResourceSettings.Default.REGISTERING_CAPTION, ResourceSettings.Default.REGISTERING,
                          new utils.UI.TaskDelegate(LogInInternal), logInData).DialogResult)
                            return false;
                    }

                    if (!rt.IsP2PConnect(uri))
                    {
                        if (DialogResult.Yes != new SafetyWindowShower<QuestionForm>().Show(new Win32Window(new IntPtr(hwnd)), utils.UI.TypeIcon.QUESTION,
                            ResourceSettings.Default.DEFAULT_CAPTION, ResourceSettings.Default.WOULD_YOU_LIKE_TO_CONNECT).DialogResult)
                            return false;

                        if (DialogResult.Abort == pf.Show(new Win32Window(new IntPtr(hwnd)), utils.UI.TypeIcon.INFORMATION,
                            ResourceSettings.Default.CONNECTING_CAPTION, ResourceSettings.Default.CONNECTING,
                            new utils.UI.TaskDelegate(P2PConnectInternal), uri).DialogResult)
                            return false;
                    }

                    // Checked again after the connect step, because P2PConnectInternal swallows
                    // errors and gives no result of its own.
                    if (!rt.IsP2PConnect(uri))
                    {
                        new SafetyWindowShower<MessageForm>().Show(new Win32Window(new IntPtr(hwnd)), utils.UI.TypeIcon.ERROR, ResourceSettings.Default.DEFAULT_CAPTION,
                            ResourceSettings.Default.COULD_NOT_CONNECT);
                        return false;
                    }

                    dr = (utils.UI.DialogResultExt<object>)pf.Show(new Win32Window(new IntPtr(hwnd)), utils.UI.TypeIcon.INFORMATION,
                        ResourceSettings.Default.OPENING_CAPTION, ResourceSettings.Default.OPENING,
                        new utils.UI.TaskDelegate(OpenURLInternal), uri);
                    if (DialogResult.Abort == dr.DialogResult)
                        return false;

                    if (!(bool)dr.ExtendedResult)
                    {
                        new SafetyWindowShower<MessageForm>().Show(new Win32Window(new IntPtr(hwnd)), utils.UI.TypeIcon.ERROR, ResourceSettings.Default.DEFAULT_CAPTION,
                            ResourceSettings.Default.BAD_CONNECTED_URL);
                        return false;
                    }

                    return true;
                }
                else
                {
                    // Unlike the first overload, no OS-specific message is shown here.
                    new SafetyWindowShower<MessageForm>().Show(new Win32Window(new IntPtr(hwnd)), utils.UI.TypeIcon.ERROR, ResourceSettings.Default.DEFAULT_CAPTION,
                        ResourceSettings.Default.COULD_NOT_INITIALIZE);
                }
            }
            catch (Exception)
            {
                new SafetyWindowShower<MessageForm>().Show(new Win32Window(new IntPtr(hwnd)), utils.UI.TypeIcon.ERROR, ResourceSettings.Default.DEFAULT_CAPTION,
                    ResourceSettings.Default.COULD_NOT_CONNECT);
            }

            return false;
        }

        /// <summary>
        /// Non-interactive variant used by AsincRunCommand. Passing uri as state lets
        /// InitializeLeafClient read the exit and silent-mode flags from it. The finally block
        /// reports the outcome to the ActiveX event object on every path, success or exception. The
        /// command name comes from GetCommand and the result from RunCommandInternal, or false.
        /// </summary>
        public object RunCommand(object uri)
        {
            object ret = false;
            try
            {
                rt = (ILeafBaseService)InitializeLeafClient(uri);
                if (rt != null)
                    ret = RunCommandInternal(uri);
                else
                    ret = false;
            }
            catch (Exception)
            {
                ret = false;
            }
            finally
            {
                extendedDalvaViaServiceEvents.TriggerEvent(GetCommand((string)uri), ret);
            }

            return ret;
        }

        /// <summary>
        /// The delegate runs RunCommand on a thread-pool thread. The delegate itself is passed as
        /// AsyncState so that Ready can call EndInvoke on it.
        /// </summary>
        public void AsincRunCommand(object uri)
        {
            utils.UI.TaskDelegate task = new utils.UI.TaskDelegate(RunCommand);
            task.BeginInvoke(uri, new AsyncCallback(Ready), task);
        }

        /// <summary>
        /// Interactive run. The second progress step reuses the REGISTERING texts but executes
        /// RunCommandInternal, and its ExtendedResult is returned unchanged to the COM caller.
        /// </summary>
        public object RunCommand(long hwnd, string uri)
        {
            try
            {
                SafetyWindowShower<ProgressForm> pf = new SafetyWindowShower<ProgressForm>();
                utils.UI.DialogResultExt<object> dr = (utils.UI.DialogResultExt<object>)pf.Show(new Win32Window(new IntPtr(hwnd)), utils.UI.TypeIcon.INFORMATION,
                    ResourceSettings.Default.INITIALIZING_CAPTION, ResourceSettings.Default.INITIALIZING, new utils.UI.TaskDelegate(InitializeLeafClient), uri);
                if (dr.DialogResult == DialogResult.Abort)
                    return false;
                
                rt = (ILeafBaseService)dr.ExtendedResult;
                if (rt != null)
                {
                    dr = (utils.UI.DialogResultExt<object>)pf.Show(new Win32Window(new IntPtr(hwnd)), utils.UI.TypeIcon.INFORMATION,
                        ResourceSettings.Default.REGISTERING_CAPTION, ResourceSettings.Default.REGISTERING,
                        new utils.UI.TaskDelegate(RunCommandInternal), uri);

                    if (DialogResult.Abort == dr.DialogResult)
                        return false;

                    return dr.ExtendedResult;
                }
                else if (!IsCommand(uri, Settings.Default.ExitLeaf))
                {
                    new SafetyWindowShower<MessageForm>().Show(new Win32Window(new IntPtr(hwnd)), utils.UI.TypeIcon.ERROR, ResourceSettings.Default.DEFAULT_CAPTION,
                        ResourceSettings.Default.COULD_NOT_INITIALIZE);
                }

                return false;
            }
            catch (Exception)
            {
                new SafetyWindowShower<MessageForm>().Show(new Win32Window(new IntPtr(hwnd)), utils.UI.TypeIcon.ERROR, ResourceSettings.Default.DEFAULT_CAPTION,
                    ResourceSettings.Default.COULD_NOT_RUN_COMMAND);
            }

            return false;
        }

        /// <summary>
        /// Returns a ready proxy, or null. A bool state directly controls whether the executable
        /// may be started. A string state is parsed as a URL: an ExitLeaf key forbids starting, and
        /// a SilentMode key adds the silent argument. Any other state keeps the defaults (start
        /// allowed, not silent).
        /// </summary>
        public object InitializeLeafClient(object state)
        {
            try
            {
                bool startLeafIfNotPresent = true;
                bool defSilentMode = false;
                if (state is bool)
                    startLeafIfNotPresent = (bool)state;
                else if (state is string)
                {
                    startLeafIfNotPresent = !IsCommand((string)state, Settings.Default.ExitLeaf);
                    defSilentMode = IsCommand((string)state, Settings.Default.SilentMode);
                }

                ILeafBaseService subObj = InitializeLeafInstance();
                // When no instance answers and starting is forbidden, the else branch returns the
                // null subObj. When the executable file is missing, control falls through to the
                // final return null.
                if (subObj == null && startLeafIfNotPresent)
                {
                    if (File.Exists(Configuration.Instance.FullAppName))
                    {
                        ProcessStartInfo info = new ProcessStartInfo(Configuration.Instance.FullAppName);
                        // On Windows major version 6 and later, the "runas" verb asks the shell to
                        // launch the process elevated.
                        if (System.Environment.OSVersion.Version.Major >= 6)
                            info.Verb = "runas";
                        // For example, with silent mode off the arguments become the
                        // NoAutoLoginCmd value followed by a trailing space.
                        info.Arguments = string.Format( "{0} {1}",
                            Settings.Default.NoAutoLoginCmd, defSilentMode ? Settings.Default.SilentModeCmd : "");
                        Process proc = new Process();
                        proc.StartInfo = info;
                        proc.Start();

                        // Start returns as soon as the process is launched. The polling loop waits
                        // for the new instance to publish its remote object.
                        return WaitForProcessReading(ReiterationNumber);
                    }
                }
                else
                    return subObj;
            }
            catch (Exception ex)
            {
                Configuration.Instance.ToConsole("InitializeLeafClient threw exception - {0}", ex.Message);
                return null;
            }

            return null;
        }

        /// <summary>
        /// Activator.GetObject only builds a proxy for the configured URL. The first real remote
        /// call is the IsReady read, so an absent server shows up as an exception there, which is
        /// logged and turned into null.
        /// </summary>
        public ILeafBaseService InitializeLeafInstance()
        {
            try
            {
                ILeafBaseService rt = (ILeafBaseService)Activator.GetObject(
                                typeof(ILeafBaseService),
                                ((LeafBaseRegistry)Configuration.Instance.LeafRegistry).RemObjectURL);

                if (rt != null && rt.IsReady)
                    return rt;

                return null;
            }
            catch (Exception ex)
            {
                Configuration.Instance.ToConsole("InitializeLeafInstance threw exception - {0}", ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Each task method runs inside a progress form and swallows all exceptions, so the callers
        /// only see their return values. This one returns the proxy's result, or false when rt is
        /// null or the call throws.
        /// </summary>
        private object OpenURLInternal(object state)
        {
            try
            {
                if (rt != null)
                    return rt.OpenURL((string)state);
            }
            catch
            {
            }
            return false;
        }

        private object LogInInternal(object state)
        {
            try
            {
                if (rt != null)
                {
                    // null or any state that is neither a string nor a Hashtable logs in with an
                    // empty string.
                    if (state == null || (!(state is string) && !(state is Hashtable)))
                        rt.LogIn(string.Empty);
                    else if (state is Hashtable)
                    {
                        Hashtable table = (Hashtable)state;
                        rt.LogIn((string)table["username"], (string)table["password"]);
                    }
                    else if (state is string)
                        rt.LogIn((string)state);
                }
            }
            catch
            {
            }

            return null;
        }

        private object P2PConnectInternal(object state)
        {
            try
            {
                if (rt != null)
                    rt.P2PConnect((string)state);
            }
            catch
            {
            }

            return null;
        }

        /// <summary>
        /// Non-string states are not forwarded and yield false.
        /// </summary>
        private object RunCommandInternal(object state)
        {
            try
            {
                if (rt != null && state is string)
                    return rt.RunCommand((string)state);
            }
            catch
            {
            }

            return false;
        }

        /// <summary>
        /// Object that RunCommand triggers with the command name and result. COM clients can
        /// replace it through ActiveXDalvaViaServiceEvents.
        /// </summary>
        ExtendedDalvaViaServiceDelegate extendedDalvaViaServiceEvents;
        public event DalvaViaServiceDelegate DalvaViaServiceEvents;
        public ExtendedDalvaViaServiceDelegate ActiveXDalvaViaServiceEvents
        {
            set { extendedDalvaViaServiceEvents = value; }
            get { return extendedDalvaViaServiceEvents; }
        }

        #endregion

        /// <summary>
        /// Tries up to reiterationNumber times and returns the first instance whose IsReady is
        /// true. The 5 second sleep also follows the last failed try, so with 10 attempts the worst
        /// case is 10 calls and 50 seconds before null is returned.
        /// </summary>
        private ILeafBaseService WaitForProcessReading(int reiterationNumber)
        {
            int cnt = 0;
            ILeafBaseService ex = null;
            while (cnt < reiterationNumber)
            {
                ex = InitializeLeafInstance();
                if (ex != null && ex.IsReady)
                    return ex;
                cnt++;
                Thread.Sleep(5000);
            }
            return null;
        }

        /// <summary>
        /// True when the parsed URL contains cmd as a key, regardless of its value.
        /// </summary>
        private bool IsCommand(string uri, string cmd)
        {
            Dictionary<string, string> dict = StringUtils.ParseURL(uri);
            if (dict.ContainsKey(cmd))
                return true;
            return false;
        }

        /// <summary>
        /// Maps a URL to the first known command it contains, in the fixed order ExitLeaf, OpenURL,
        /// StartLeaf, GetPeers. A URL with none of these keys gives an empty string.
        /// </summary>
        private string GetCommand(string uri)
        {
            Dictionary<string, string> dict = StringUtils.ParseURL(uri);
            if (dict.ContainsKey(Settings.Default.ExitLeaf))
                return Settings.Default.ExitLeaf;
            if (dict.ContainsKey(Settings.Default.OpenURL))
                return Settings.Default.OpenURL;
            if (dict.ContainsKey(Settings.Default.StartLeaf))
                return Settings.Default.StartLeaf;
            if (dict.ContainsKey(Settings.Default.GetPeers))
                return Settings.Default.GetPeers;

            return string.Empty;
        }

        /// <summary>
        /// Completes the asynchronous RunCommand so the delegate's call resources are released.
        /// Exceptions from EndInvoke are discarded, since the result was already reported through
        /// the event in RunCommand's finally block.
        /// </summary>
        private void Ready(IAsyncResult ar)
        {
            try
            {
                utils.UI.TaskDelegate task = (utils.UI.TaskDelegate)ar.AsyncState;
                task.EndInvoke(ar);
            }
            catch
            {
            }
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Only drops the proxy reference and unregisters the channel. The remote instance itself
        /// keeps running.
        /// </summary>
        public void Dispose()
        {
            try
            {
                if (rt != null)
                {
                    rt = null;
                }

                if (client != null)
                {
                    ChannelServices.UnregisterChannel(client);
                    client = null;
                }
            }
            catch 
            { 
            }
        }

        #endregion

        #region IObjectSafety Members

        public int GetInterfaceSafetyOptions(ref Guid riid, ref int pdwSupportedOptions, ref int pdwEnabledOptions)
        {
            // Reports the same options as supported and enabled. Returning 0 signals success to
            // the COM caller.
            pdwSupportedOptions = 3;
            pdwEnabledOptions = pdwSupportedOptions;
            return 0;
        }

        /// <summary>
        /// The requested options are ignored, and success is always returned.
        /// </summary>
        public int SetInterfaceSafetyOptions(ref Guid riid, int dwOptionSetMask, int dwEnabledOptions)
        {
            return 0;
        }

        /// <summary>
        /// Returning null gives this remoting object an unlimited lease, so it is not collected by
        /// lease expiry.
        /// </summary>
        [SecurityPermissionAttribute(SecurityAction.Demand, Infrastructure = true)]
        public override Object InitializeLifetimeService() { return null; }

        /// <summary>
        /// Called during COM registration. Each category is created first, and the class id is
        /// added to a category only when its creation reports success.
        /// </summary>
        [ComRegisterFunction]
        public static void RegisterServer(string str1)
        { 
            Guid id = typeof(RallaLixService).GUID;

            bool n = Win32API.CreateComponentCategory(
                           Win32API.CATID_SafeForScripting, "Controls that are safely scriptable");
            if (n == true)
            {
                Win32API.RegisterCLSIDInCategory(id, Win32API.CATID_SafeForScripting);
            }
            n = Win32API.CreateComponentCategory(
                           Win32API.CATID_SafeForInitializing, "Controls safely initializable from persistent data");
            if (n == true)
            {
                Win32API.RegisterCLSIDInCategory(id, Win32API.CATID_SafeForInitializing);
            }
        }

        /// <summary>
        /// Removes the class id from the same two categories that RegisterServer adds it to. The
        /// categories themselves are left in place.
        /// </summary>
        [ComUnregisterFunction]
        public static void UnregisterServer(string str1)
        {
            Guid id = typeof(RallaLixService).GUID;
            Win32API.UnRegisterCLSIDInCategory(id, Win32API.CATID_SafeForScripting);
            Win32API.UnRegisterCLSIDInCategory(id, Win32API.CATID_SafeForInitializing);
        }

        #endregion
    }
}
