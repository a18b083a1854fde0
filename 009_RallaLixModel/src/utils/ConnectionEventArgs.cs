/*
 * Event data that stores a connection string and a numeric type by delegating to a wrapped
 * MonitorEventArgs, so the connection is kept as its UserName and the type as its Session.
 */
using System;

namespace RallaLix.Model.utils
{
    public class ConnectionEventArgs : EventArgs
    {
        /// <summary>
        /// Sole storage; both properties read and write through it.
        /// </summary>
        private MonitorEventArgs args;

        public ConnectionEventArgs(String pConnection)
        {
            args = new MonitorEventArgs(pConnection);
        }

        public ConnectionEventArgs(String pConnection, uint pType)
        {
            args = new MonitorEventArgs(pConnection, pType);
        }

        public String Connection
        {
            get {   return args.UserName;
                }
            set {   args.UserName = value;}
        }

        public uint Type
        {
            get
            {
                return args.Session;
            }
            set
            {
                args.Session = value;
            }
        }
    }
}
