namespace RallaLix.Model.utils {
    /// <summary>
    /// Common control styles. Actually this is a subset of the windows styles
    /// </summary>
    public enum CommonControlStyles {
        CCS_TOP = 0x00000001,
        CCS_NOMOVEY = 0x00000002,
        /// <summary>
        /// CCS_BOTTOM is 0x3, which is TOP and NOMOVEY together.
        /// </summary>
        CCS_BOTTOM = 0x00000001 | 0x00000002,
        CCS_NORESIZE = 0x00000004,
        CCS_NOPARENTALIGN = 0x00000008,
        CCS_ADJUSTABLE = 0x00000020,
        CCS_NODIVIDER = 0x00000040,
        CCS_VERT = 0x00000080,
        CCS_LEFT = (0x00000080 | 0x00000001),
        /// <summary>
        /// CCS_RIGHT is 0x83, which is VERT and BOTTOM together, distinct from CCS_NOMOVEX.
        /// </summary>
        CCS_RIGHT = (0x00000080 | 0x00000001 | 0x00000002),
        CCS_NOMOVEX = (0x00000080 | 0x00000002)
    }
}
