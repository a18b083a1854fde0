namespace RallaLix.Model.utils {
    /// <summary>
    /// This enum has no Flags attribute, but each member is one bit and callers OR them together.
    /// </summary>
    public enum CommonControlInitFlags {
        ICC_LISTVIEW_CLASSES = 0x00000001,
        ICC_TREEVIEW_CLASSES = 0x00000002,
        // Enables support for toolbar and status bar controls Status bar control Toolbar control
        ICC_BAR_CLASSES = 0x00000004,
        // Enables support for tab controls Tab control
        ICC_TAB_CLASSES = 0x00000008,
        ICC_UPDOWN_CLASS = 0x00000010,
        ICC_PROGRESS_CLASS = 0x00000020,
        ICC_HOTKEY_CLASS = 0x00000040,
        // Enables support for animation controls Animation control
        ICC_ANIMATE_CLASS = 0x00000080,

        /// <summary>
        /// 0xFF is the OR of the eight members above it, so adding any of them to ICC_WIN95_CLASSES
        /// changes nothing.
        /// </summary>
        ICC_WIN95_CLASSES = 0x000000FF,
        ICC_DATE_CLASSES = 0x00000100,
        ICC_USEREX_CLASSES = 0x00000200,
        ICC_COOL_CLASSES = 0x00000400,
        // Enables support for systemwide common controls IP address control 
        // IE 4.0 or later required for IP address control
        // Note Registry must be updated with IE version number if active desktop is disabled
        ICC_INTERNET_CLASSES = 0x00000800,
        ICC_PAGESCROLLER_CLASS = 0x00001000, //IE 4.0 or later
        ICC_NATIVEFNTCTL_CLASS = 0x00002000  //IE 4.0 or later
    }
}
