/*
 * Event data carrying a user name and a numeric session id, both settable after construction;
 * ConnectionEventArgs keeps its own values in an instance of this class.
 */
using System;

namespace RallaLix.Model.utils
{
    public class MonitorEventArgs : EventArgs
    {
        /// <summary>
        /// UserName starts null and Session starts at 0; the one-argument constructor leaves
        /// Session at 0.
        /// </summary>
        private string _userName = null;
        private uint _sessionId = 0;

        public MonitorEventArgs(String pUserName)
        {
            UserName = pUserName;
        }

        public MonitorEventArgs(String pUserName, uint sessionId)
        {
            UserName = pUserName;
            Session = sessionId;
        }

        public String UserName
        {
            get
            {
                return _userName;
            }
            set
            {
                _userName = value;
            }
        }

        public uint Session
        {
            get
            {
                return _sessionId;
            }
            set
            {
                _sessionId = value;
            }
        }
    }
}
