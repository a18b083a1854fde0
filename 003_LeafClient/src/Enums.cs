using System;

namespace LeafClient
{
    /// <summary>
    /// What Main does when the message loop ends: just exit, restart with automatic login, restart
    /// without it, or relaunch elevated.
    /// </summary>
    public enum ExitAppType
    {
        Close,
        Restart,
        Logout,
        ReLaunchAsAdmin
    }

    /// <summary>
    /// The command-line switches Main reads (/autologin, /nonautologin, /silentmode), OR-ed
    /// together.
    /// </summary>
    [Flags]
    public enum StartAppType
    {
        Normal = 0,
        AutomaticLogin = 1,
        NoAutomaticLogin = 2,
        SilentMode = 4
    }

    /// <summary>
    /// Whether the P2P engine has been started for the signed-in user.
    /// </summary>
    public enum P2PState
    {
        None,
        Started
    }

    /// <summary>
    /// What the main window shows: the logon (signed out), the start-up (signing in or out) or the
    /// application (signed in).
    /// </summary>
    public enum DISPLAY_MODE
    {
        LOGON_WINDOW,
        StartUp,
        Application
    }

    /// <summary>
    /// The ids of the requests posted to MainForm.Update from outside the window (LeafService).
    /// They are ints because UIEventArgs takes an int id; they do not overlap the message ids of
    /// LeafModel.p2p and EventMessages.
    /// </summary>
    public abstract class EventType
    {
        public const int ChangeVisibilityWithoutFocus = 1;
        public const int ForceOptionForm = 2;
        public const int ChangeClientStatus = 3;
        public const int ExitFromApplication = 4;
        public const int NonInteractiveLogin = 5;
        public const int TriggerLogOut = 6;
    }

    /// <summary>
    /// Requests the panels post to their host window.
    /// </summary>
    public enum EventMessages
    {
        UISetEnableMenuAndToolStrip = 50
    }

    /// <summary>
    /// A member's status in a network: 1 online (joined), 0 offline (not joined).
    /// </summary>
    public enum UserState
    {
        Offline = 0,
        isConnected = 1
    }

    /// <summary>
    /// A member's invitation status: 0 accepted, 1 invited and not answered yet.
    /// </summary>
    public enum InviteState
    {
        Accepted = 0,
        Invited = 1
    }

    /// <summary>
    /// The state a contact or network helper shows.
    /// </summary>
    public enum StateMember
    {
        ONLINE = 0,
        OFFLINE = 1
    }
}
