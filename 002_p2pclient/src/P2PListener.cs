/*
 * Groups seven managed callbacks and an opaque pointer in a struct matching a native listener
 * layout. Native code uses it to signal license failures, peers connecting and disconnecting, loss
 * and recovery of the server link, and termination. Passing the struct by value hands each
 * delegate over as a stdcall function pointer.
 */
using System;
using System.Runtime.InteropServices;

namespace p2pclient
{
    //为了将托管类型按值传递给非托管代码，在此处创建的结构体必须与C++中的结构体保持一致
    public struct P2PListener
    {
        public LicenseError license_error;

        public NewConnection new_connection;

        public CloseConnection close_connection;

        public LostServerConnection lost_server_connection;

        public RestoreServerConnection restore_server_connection;

        public Terminate terminate;

        public Terminated terminated;

        /// <summary>
        /// This field is declared last, so it sits after the seven function pointers in the native
        /// layout, and moving it changes offsets.
        /// </summary>
        public IntPtr data;

        public P2PListener(LicenseError licError, NewConnection newConn, CloseConnection closeConn, LostServerConnection lostServConn, RestoreServerConnection restoreServConn, Terminate termnt, Terminated trmntd)
        {
            license_error = licError;
            new_connection = newConn;
            close_connection = closeConn;
            lost_server_connection = lostServConn;
            restore_server_connection = restoreServConn;
            terminate = termnt;
            terminated = trmntd;

            data = IntPtr.Zero;
        }

        //专门用于解决从非托管代码向指定托管类型的类传播回调问题
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate void LicenseError(int errid,[MarshalAs(UnmanagedType.LPWStr)]string errstr);

        /// <summary>
        /// For each new peer, native code supplies a name, a connection string, an integer
        /// encryption type and application text, with every string marshaled from UTF-16.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate void NewConnection([MarshalAs(UnmanagedType.LPWStr)]string peerName,[MarshalAs(UnmanagedType.LPWStr)]string conn,int enctype,[MarshalAs(UnmanagedType.LPWStr)]string appData);

        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate void CloseConnection([MarshalAs(UnmanagedType.LPWStr)]string peerName, [MarshalAs(UnmanagedType.LPWStr)]string conn);

        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate void LostServerConnection();

        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate void RestoreServerConnection();

        /// <summary>
        /// Unlike Terminated, this callback receives an int argument, and its value is chosen by
        /// the native caller.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate void Terminate(int flag);

        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate void Terminated();

    }
}
