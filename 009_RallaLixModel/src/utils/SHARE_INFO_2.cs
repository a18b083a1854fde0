namespace RallaLix.Model.utils {
    using System.Runtime.InteropServices;

    /// <summary>
    /// The native SHARE_INFO_2 of netapi32 (NetShareEnum, NetShareAdd level 2): field order and
    /// sizes must match it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct SHARE_INFO_2 {
        /* Share name */
        [MarshalAs(UnmanagedType.LPWStr)]
        public string shi2_netname;

        /* STYPE_DISKTREE (0) for a folder */
        public uint shi2_type;

        [MarshalAs(UnmanagedType.LPWStr)]
        public string shi2_remark;

        /* Share-level security only: ACCESS_READ, ACCESS_ALL... */
        public int shi2_permissions;

        /* -1: no limit */
        public int shi2_max_uses;

        public int shi2_current_uses;

        /* Local path of the shared folder */
        [MarshalAs(UnmanagedType.LPWStr)]
        public string shi2_path;

        [MarshalAs(UnmanagedType.LPWStr)]
        public string shi2_passwd;
    }
}
