namespace RallaLix.Model.utils {
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Sequential layout means field order and sizes must match the native CONNECTION_INFO_1.
    /// CharSet Unicode and LPWStr make the two name fields UTF-16 pointers. coni1_type is the only
    /// unsigned field.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct CONNECTION_INFO_1 {
        /* ID of the connection */
        public int coni1_id;

        /* Type of this connection */
        public uint coni1_type;

        /* Number of opens done on this connection */
        public int coni1_num_opens;

        /* Number of users using this connection */
        public int coni1_num_users;

        /* Time since the connection was made */
        public int coni1_time;

        /* User name for this connection */
        [MarshalAs(UnmanagedType.LPWStr)]
        public string coni1_username;

        /* Share name for this connection */
        [MarshalAs(UnmanagedType.LPWStr)]
        public string coni1_netname;
    }
}
