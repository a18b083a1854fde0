using System;

using ObdaRa.Utils;
using RallaLix.Model.utils;

namespace Utils.Utils
{
    /// <summary>
    /// The signed-in user: the id, the names and e-mail the datastore holds, and the folders of the
    /// user's own data. Empty while nobody is signed in.
    /// </summary>
    public class UserSettings
    {
        public string Name = string.Empty;
        public string FirstName = string.Empty;
        public string LastName = string.Empty;
        public string Email = string.Empty;
        /// <summary>
        /// The user's data folder (remote desktop settings of the members).
        /// </summary>
        public string UserDataPath = string.Empty;
        /// <summary>
        /// The user's settings folder (NetConfig.xml, the shares).
        /// </summary>
        public string LocalUserSettings = string.Empty;
    }

    /// <summary>
    /// The client's configuration: the Leaf base configuration with its database, plus the
    /// signed-in user's settings.
    /// </summary>
    public class LeafConfiguration : LeafBaseConfiguration
    {
        private UserSettings userSettings = new UserSettings();

        protected LeafConfiguration(string logname, string currentappname)
            : base(logname, currentappname)
        {
        }

        /// <summary>
        /// Only the first call creates the shared instance (with the database opened).
        /// </summary>
        public static void Initialize(string logname, string currentappname)
        {
            if (Configuration.instance == null)
            {
                Configuration.instance = new LeafConfiguration(logname, currentappname);
            }
        }

        /// <summary>
        /// Null until Initialize has run (or when the process runs another configuration).
        /// </summary>
        public static new LeafConfiguration Instance
        {
            get { return Configuration.instance as LeafConfiguration; }
        }

        public UserSettings UserSettings
        {
            get { return userSettings; }
            set { userSettings = value; }
        }

        /// <summary>
        /// The name of the network every user is given by default.
        /// </summary>
        public string DefaultFBNetworkName
        {
            get { return "Default"; }
        }

        /// <summary>
        /// The signed-in user's full id when userId is that id or its truncated form
        /// (StringUtils.TruncateUserID), else userId as given.
        /// </summary>
        public string GetLeafUserId(string userId)
        {
            if (!StringUtils.IsEmpty(userSettings.Name)
                && StringUtils.TruncateUserID(userSettings.Name) == StringUtils.TruncateUserID(userId))
                return userSettings.Name;
            return userId;
        }
    }
}
