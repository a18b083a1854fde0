using System;
using System.Runtime.InteropServices;

namespace RallaLix.Model.utils
{
    /// <summary>
    /// COM component categories through ole32's category manager (StdComponentCategoriesMgr):
    /// a control registered in the Safe-for-Scripting and Safe-for-Initializing categories is
    /// created by a browser without a warning.
    /// </summary>
    public static partial class Win32API
    {
        public static Guid CATID_SafeForScripting = new Guid("7DD95801-9882-11CF-9FA9-00AA006C42C4");
        public static Guid CATID_SafeForInitializing = new Guid("7DD95802-9882-11CF-9FA9-00AA006C42C4");

        private static Guid CLSID_StdComponentCategoriesMgr = new Guid("0002E005-0000-0000-C000-000000000046");
        private static Guid IID_ICatRegister = new Guid("0002E012-0000-0000-C000-000000000046");
        private const int CLSCTX_INPROC_SERVER = 1;

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct CATEGORYINFO
        {
            public Guid catid;
            public uint lcid;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string szDescription;
        }

        [ComImport]
        [Guid("0002E012-0000-0000-C000-000000000046")]
        [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        private interface ICatRegister
        {
            [PreserveSig]
            int RegisterCategories(int cCategories, [MarshalAs(UnmanagedType.LPArray)] CATEGORYINFO[] rgCategoryInfo);

            [PreserveSig]
            int UnRegisterCategories(int cCategories, [MarshalAs(UnmanagedType.LPArray)] Guid[] rgcatid);

            [PreserveSig]
            int RegisterClassImplCategories(ref Guid rclsid, int cCategories, [MarshalAs(UnmanagedType.LPArray)] Guid[] rgcatid);

            [PreserveSig]
            int UnRegisterClassImplCategories(ref Guid rclsid, int cCategories, [MarshalAs(UnmanagedType.LPArray)] Guid[] rgcatid);
        }

        [DllImport("ole32.dll", EntryPoint = "CoCreateInstance")]
        private static extern int CoCreateCatRegister(ref Guid rclsid, [MarshalAs(UnmanagedType.IUnknown)] object pUnkOuter,
            int dwClsContext, ref Guid riid, out ICatRegister ppv);

        private static ICatRegister GetCatRegister()
        {
            ICatRegister catRegister;
            if (CoCreateCatRegister(ref CLSID_StdComponentCategoriesMgr, null, CLSCTX_INPROC_SERVER, ref IID_ICatRegister, out catRegister) != 0)
                return null;
            return catRegister;
        }

        /// <summary>
        /// Registers the category with its English description (lcid 0x409). False when the
        /// category manager cannot be created or refuses.
        /// </summary>
        public static bool CreateComponentCategory(Guid catid, string catDescription)
        {
            ICatRegister catRegister = GetCatRegister();
            if (catRegister == null)
                return false;

            CATEGORYINFO[] info = new CATEGORYINFO[1];
            info[0].catid = catid;
            info[0].lcid = 0x409;
            info[0].szDescription = catDescription;
            return catRegister.RegisterCategories(1, info) == 0;
        }

        /// <summary>
        /// Marks the class as implementing the category.
        /// </summary>
        public static bool RegisterCLSIDInCategory(Guid clsid, Guid catid)
        {
            ICatRegister catRegister = GetCatRegister();
            if (catRegister == null)
                return false;
            return catRegister.RegisterClassImplCategories(ref clsid, 1, new Guid[] { catid }) == 0;
        }

        public static bool UnRegisterCLSIDInCategory(Guid clsid, Guid catid)
        {
            ICatRegister catRegister = GetCatRegister();
            if (catRegister == null)
                return false;
            return catRegister.UnRegisterClassImplCategories(ref clsid, 1, new Guid[] { catid }) == 0;
        }
    }
}
