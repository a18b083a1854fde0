using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

namespace RallaLix.Model.utils
{
    public delegate void MonitorEvent(object sender, EventArgs e);

    /// <summary>
    /// Session, network and timer events of the system monitor (SensMonitor).
    /// </summary>
    public interface IMonitorEvents
    {
        event MonitorEvent MonitorLocked;
        event MonitorEvent MonitorUnlocked;
        event MonitorEvent ScreenSaverStarted;
        event MonitorEvent ScreenSaverStopped;
        event MonitorEvent ConnectionLost;
        event MonitorEvent ConnectionMade;
        event MonitorEvent Tick;
        void StartTimer();
        void StopTimer();
        bool TimerEnabled { get; }
    }

    /// <summary>
    /// The firewall plug-in (lnfwcfg.dll) that FwMgr loads on Vista and later.
    /// </summary>
    public interface IFwMgr6
    {
        bool AddAppToExcepList(string name, string path);
    }

    /// <summary>
    /// Result of AppUpdateManager.CheckVersion. The checker and its caller spell the same states
    /// differently, so each spelling of one state has one value.
    /// </summary>
    public enum UpdateState
    {
        NOTHING = 0,
        Ok = NOTHING,
        UPDATE = 1,
        UpdateAvailable = UPDATE,
        UPGRADE = 2,
        UpgradeAvailable = UPGRADE,
        LowerVersion = 3,
        Newer = 4
    }

    public enum P2PCONN_STATUS
    {
        INITIALIZED,
        HAS_VIRTUALCONN,
        STOPED,
        ERROR,
        NoDelete,
        ForDelete,
        ForRemove
    }

    /// <summary>
    /// A connection's state. MainPanel sets ESTABLISHED when a link opens and INITIALIZED when it
    /// is reset, and skips members already ESTABLISHED; the nodes (VirtualP2PConn,
    /// ReallyP2PConnMap) react to Connected and Disconnected, and start Disconnected. These are one
    /// state under two names. COMPLETED (an incoming link's answer given, before the link is
    /// reported open or closed) has no other name.
    /// </summary>
    public enum P2PCONN_STATE
    {
        INITIALIZED,
        ESTABLISHED,
        COMPLETED,
        Connected = ESTABLISHED,
        Disconnected = INITIALIZED
    }

    /// <summary>
    /// The task pending on a member's connection. MainPanel asks for CONN and CLOSE and clears
    /// with NONE; VirtualP2PConn counts the attempts by WaitingForConnect, WaitingForDisconnect and
    /// Enable (its start value): the same three tasks under two names.
    /// </summary>
    public enum P2PCONN_TASK
    {
        NONE,
        CONN,
        CLOSE,
        Enable = NONE,
        WaitingForConnect = CONN,
        WaitingForDisconnect = CLOSE
    }

    public delegate object DalvaViaMethodInvoker();

    public delegate void MethodThread();

    public enum ThreadAbortState
    {
        None,
        Aborting,
        Aborted
    }

    /// <summary>
    /// Told by ThreadHelper when its thread starts and when it has stopped.
    /// </summary>
    public interface IThreadContainer
    {
        void StartThread(string propertyName, ThreadHelper thread);
        void StopedThread(string propertyName, ThreadHelper thread);
    }

    /// <summary>
    /// Splits an icon into the images its .ico data holds, one Icon per image.
    /// </summary>
    public class IconEx
    {
        public class IconItem
        {
            public Icon Icon;
        }

        public List<IconItem> Items = new List<IconItem>();

        public IconEx(Icon source)
        {
            byte[] data;
            using (MemoryStream ms = new MemoryStream())
            {
                source.Save(ms);
                data = ms.ToArray();
            }
            // ICONDIR: reserved, type, count; then one 16-byte ICONDIRENTRY per image.
            int count = BitConverter.ToUInt16(data, 4);
            for (int i = 0; i < count; i++)
            {
                int entry = 6 + i * 16;
                int size = BitConverter.ToInt32(data, entry + 8);
                int offset = BitConverter.ToInt32(data, entry + 12);
                using (MemoryStream one = new MemoryStream())
                {
                    BinaryWriter w = new BinaryWriter(one);
                    w.Write((ushort)0);
                    w.Write((ushort)1);
                    w.Write((ushort)1);
                    w.Write(data, entry, 12);
                    w.Write(22);
                    w.Write(data, offset, size);
                    w.Flush();
                    one.Position = 0;
                    Items.Add(new IconItem { Icon = new Icon(one) });
                }
            }
        }
    }
}

namespace RallaLix.Model.utils.UI
{
    using System.Windows.Forms;

    /// <summary>
    /// Icon of a message window. The tree spells the same icon several ways; each spelling of one
    /// icon has one value, so the windows show what their callers ask for.
    /// </summary>
    public enum TypeIcon
    {
        None = 0,
        Error = 1,
        ERROR = Error,
        ERR = Error,
        MessageError = Error,
        MsgBoxError = Error,
        Critical = Error,
        STOP = Error,
        Warning = 2,
        WARNING = Warning,
        Exclamation = Warning,
        Attention = Warning,
        Info = 3,
        INFORMATION = Info,
        InformationIcon = Info,
        Question = 4,
        QUESTION = Question,
        QUESTIONMARK = Question,
        Modal = 5,
        Restart = 6,
        folder = 7
    }

    /// <summary>
    /// The options tab to open. The database connection is set on the connection tab.
    /// </summary>
    public enum TabFocus
    {
        AppSett,
        ConnSett,
        DbConnection = ConnSett,
        PlugIn,
        Notifications
    }

    public interface IDialogResultExt
    {
        DialogResult DialogResult { get; set; }
    }

    /// <summary>
    /// A window that SafetyWindowShower can show.
    /// </summary>
    public interface IBaseWindow
    {
        IDialogResultExt Show(IWin32Window owner, TypeIcon icon, params object[] data);
        event EventHandler SafetyWindowEvent;
    }

    public delegate void SafetyWindowClosedDelegate<T>(T args);
}

namespace RallaLix.Model.utils.UI
{
    /// <summary>
    /// Work a window runs in the background: it gets the window's data and returns its result.
    /// </summary>
    public delegate object TaskDelegate(object data);
}
