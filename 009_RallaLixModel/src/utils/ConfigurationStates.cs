namespace RallaLix.Model.utils
{
    public partial class Configuration
    {
        /// <summary>
        /// Share types by number: the folders "1".."4" that Createp2pDirs makes under shares\list
        /// (TypeOfShare.File, Game, Video, RDC).
        /// </summary>
        public enum ShareType
        {
            UNDEFINDED = TypeOfShare.None,
            FILE_SHARE = TypeOfShare.File,
            XBOX_SHARE = TypeOfShare.Game,
            WINDOWS_MEDIA_SHARE = TypeOfShare.Video,
            RDC_SHARE = TypeOfShare.RDC
        }

        /// <summary>
        /// IContactBase.Status: 0 is offline.
        /// </summary>
        public enum ContactStatus
        {
            OFFLINE = 0
        }

        /// <summary>
        /// IContactBase.InviteStatus: 0 accepted, 1 invited, 2 declined.
        /// </summary>
        public enum InviteStatus
        {
            DENIED = 2
        }
    }

    /// <summary>
    /// IContactBase.InviteStatus as the share editors read it (1: this user's invitation is still
    /// pending).
    /// </summary>
    public enum InviteStatus
    {
        INVITE_BYME_PENDING = 1
    }
}
