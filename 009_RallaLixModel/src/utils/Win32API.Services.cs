using System;
using System.Runtime.InteropServices;

namespace RallaLix.Model.utils
{
    /// <summary>
    /// Service Control Manager functions, called by ObdaRa's ServiceControlManager.
    /// </summary>
    public static partial class Win32API
    {
        [DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern IntPtr OpenSCManager(string machineName, string databaseName, ServiceControlAccessRights desiredAccess);

        [DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern IntPtr OpenService(IntPtr hSCManager, string serviceName, ServiceAccessRights desiredAccess);

        [DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern int QueryServiceConfig2(IntPtr hService, ServiceConfig2InfoLevel infoLevel, IntPtr buffer, int bufSize, out int bytesNeeded);

        [DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern int ChangeServiceConfig2(IntPtr hService, ServiceConfig2InfoLevel infoLevel, IntPtr info);

        [DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern bool ChangeServiceConfig(IntPtr hService, uint serviceType, uint startType, uint errorControl,
            string binaryPathName, string loadOrderGroup, IntPtr tagId, string dependencies,
            string serviceStartName, string password, string displayName);

        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern bool CloseServiceHandle(IntPtr hSCObject);
    }

    [Flags]
    public enum ServiceAccessRights : uint
    {
        SERVICE_QUERY_CONFIG = 0x0001,
        SERVICE_CHANGE_CONFIG = 0x0002,
        SERVICE_START = 0x0010
    }

    [Flags]
    public enum ServiceControlAccessRights : uint
    {
        SC_MANAGER_ALL_ACCESS = 0xF003F
    }

    public enum ServiceConfig2InfoLevel : uint
    {
        SERVICE_CONFIG_DESCRIPTION = 1,
        SERVICE_CONFIG_FAILURE_ACTIONS = 2
    }

    public enum SC_ACTION_TYPE : uint
    {
        SC_ACTION_NONE = 0,
        SC_ACTION_RESTART = 1
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct SC_ACTION
    {
        public SC_ACTION_TYPE Type;
        public uint Delay;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct SERVICE_FAILURE_ACTIONS
    {
        public int dwResetPeriod;
        public string lpRebootMsg;
        public string lpCommand;
        public int cActions;
        public IntPtr lpsaActions;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct SERVICE_DESCRIPTION
    {
        public string lpDescription;
    }
}
