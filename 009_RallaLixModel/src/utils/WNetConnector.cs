/*
 * Connects to and disconnects from a remote network resource through Windows networking calls. A
 * host is stored at construction, optionally with an owner window or credentials. Register adds
 * the connection with passed or stored credentials, and CancelConnection removes it. Dispose holds
 * nothing, so a connection remains until CancelConnection.
 */
using System;

namespace RallaLix.Model.utils
{
    public sealed class WNetConnector : IDisposable
    {
        #region constants and variables

        private const int NO_ERROR = 0;
        private const uint RESOURCETYPE_ANY = 0;
        /// <summary>
        /// Lets Windows prompt the user when the supplied credentials are missing or rejected.
        /// </summary>
        private const uint CONNECT_INTERACTIVE = 8;

        private string server = string.Empty;
        private string username = string.Empty;
        private string password = string.Empty;
        /// <summary>
        /// Stays zero when no window is given, so any prompt has no owner window.
        /// </summary>
        private IntPtr hWnd = IntPtr.Zero;

        #endregion constants and variables

        #region constructor and destructor

        public WNetConnector(string host)
        {
            server = host;
        }

        public WNetConnector(IntPtr hwnd, string host)
        {
            hWnd = hwnd;
            server = host;
        }

        public WNetConnector(string host, string user, string pswrd)
        {
            server = host;
            username = user;
            password = pswrd;
        }

        ~WNetConnector()
        {
            Dispose();
        }
        #endregion constructor and destructor

        #region public services

        public bool Register(string user, string pswrd)
        {
            try
            {
                // Empty strings become null, which the API reads as the current user's default
                // credentials.
                if (user == string.Empty) user = null;
                if (pswrd == string.Empty) pswrd = null;

                NETRESOURCE NetResource = new NETRESOURCE();

                NetResource.dwType = RESOURCETYPE_ANY;
                // Only the remote name is set, so no local drive letter is mapped.
                NetResource.lpRemoteName = server;

                int retVal = Win32API.WNetAddConnection3(hWnd, ref NetResource, pswrd, user, CONNECT_INTERACTIVE);

                if (retVal != NO_ERROR)
                {
                    return false;
                }

                return true;
            }
            catch
            {
                // Exceptions are reported as false, just like a non-zero error code.
                return false;
            }
        }

        public bool Register()
        {
            return Register(username, password);
        }

        public void CancelConnection(bool ignoreOpenResource)
        {
            // Flags 0 leaves persistent profile settings untouched; true forces the disconnect
            // even with open files.
            Win32API.WNetCancelConnection2(server, 0, ignoreOpenResource);
        }

        public void Dispose()
        {
        }
        #endregion public services

        #region private method
        private int ConnectionDialog(NETRESOURCE netresource)
        {
            ConnectDialogInfo info = new ConnectDialogInfo();

            info.Owner = hWnd;
            info.ConnectResource = netresource;
            info.Flags = ConnectDialogFlags.NotPersist;
            // The structure size must be filled in before the native call reads the structure.
            info.StructureSize = System.Runtime.InteropServices.Marshal.SizeOf(typeof(ConnectDialogInfo));

            return Win32API.WNetConnectionDialog1(ref info);
        }
        #endregion private method
    }
}
