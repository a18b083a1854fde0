/*
 * Wraps the Win32 service control manager to read and change settings of installed services: start
 * type, description, desktop interaction and restart on failure. A constructor opens one manager
 * handle with full access and keeps it in SCManager until Dispose or the finalizer closes it. Each
 * operation opens a per-service handle from it, makes one query or change through Win32API, and
 * closes that handle and any unmanaged buffers in a finally block. Errors are not thrown: they are
 * logged through Configuration.Instance and, when showError is set, shown in a message box, and
 * the bool query falls back to false. The overloads without a service name use the name given to
 * the constructor.
 */
namespace ObdaRa.Utils
{
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.ServiceProcess;
using System.Security.Permissions;

using RallaLix.Model.utils;

#region Class ServiceControlManager

//not thread-safe
public class ServiceControlManager: IDisposable
{
    #region constants
    /// <summary>
    /// Passed for a ChangeServiceConfig field that should keep its current value.
    /// </summary>
    protected const uint SERVICE_NO_CHANGE = 0xffffffff;
    protected const uint SERVICE_WIN32_OWN_PROCESS = 0x00000010;
    /// <summary>
    /// Combined with SERVICE_WIN32_OWN_PROCESS to make the service type interactive.
    /// </summary>
    protected const uint SERVICE_INTERACTIVE_PROCESS = 0x00000100;
    #endregion constants	

    #region protected variables

    /// <summary>
    /// Manager handle opened in Initialize; it is IntPtr.Zero if opening failed or after Dispose.
    /// </summary>
    protected IntPtr SCManager;

    protected bool disposed;
    #endregion

    #region private functions

    /// <summary>
    /// Returns the service handle, or IntPtr.Zero after reporting the last Win32 error; the caller
    /// must close any non-zero handle.
    /// </summary>
    private IntPtr OpenService(string serviceName, ServiceAccessRights desiredAccess) {
        // Get a handle to the service

        IntPtr sv = Win32API.OpenService(
                SCManager, serviceName,
                desiredAccess);
        if (sv == IntPtr.Zero)
            PrintErrorMessage(serviceName, new Win32Exception((Marshal.GetLastWin32Error())).Message);
        return sv;
    }

    private IntPtr OpenService(ServiceAccessRights desiredAccess) {
        return OpenService(sname, desiredAccess);
    }
    /// <summary>
    /// Both outputs label the message with the service name, or with the runtime type name when
    /// StringUtils.IsEmpty reports the name empty; logging is skipped while Configuration.Instance
    /// is null.
    /// </summary>
    private void PrintErrorMessage(string servername, string errormessage) {
        if (Configuration.Instance != null) {
            Configuration.Instance.ToConsole("ServiceControlManager exception: Service - {0}, message - {1}",
                !StringUtils.IsEmpty(servername) ? servername : this.GetType().Name, errormessage);
        }
        if (showError) {
            System.Windows.Forms.MessageBox.Show(errormessage, !StringUtils.IsEmpty(servername) ? servername : this.GetType().Name);
        }
    }

    #endregion

    #region constructors
    /// <summary>
    /// Default service for the overloads that take no name; it stays empty unless a constructor
    /// sets it.
    /// </summary>
    protected string sname = string.Empty;
    /// <summary>
    /// True by default, so the constructors without a showerror argument show message boxes for
    /// errors.
    /// </summary>
    protected bool showError = true;
    [SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode = true)]
    public ServiceControlManager() {
        Initialize();
    }

    public ServiceControlManager(bool showerror) {
        this.showError = showerror;
        Initialize();
    }

    [SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode = true)]
    public ServiceControlManager(string servicename) {
        sname = servicename;
        Initialize();
    }

    public ServiceControlManager(string servicename, bool showerror) {
        this.showError = showerror;
        sname = servicename;
        Initialize();
    }

    private void Initialize() {
        try {
            // Null machine and database names select the local machine and its active service
            // database.
            SCManager = Win32API.OpenSCManager(
                    null,
                    null,
                    ServiceControlAccessRights.SC_MANAGER_ALL_ACCESS);
            // A failed open is reported but not thrown, so the object is still built, with a zero
            // SCManager that later OpenService calls receive.
            if (SCManager == IntPtr.Zero)
                PrintErrorMessage(sname, new Win32Exception((Marshal.GetLastWin32Error())).Message);
        } catch (Exception e) {
            PrintErrorMessage(sname, e.Message);
        }
    }
    #endregion constructors

    #region Methods
    #region service operations

    [SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode = true)]
    public bool HasRestartOnFailure(string serviceName) {
        IntPtr hService = IntPtr.Zero;
        IntPtr ptr = IntPtr.Zero;
        bool result = false;
        try {
            hService = OpenService(serviceName, ServiceAccessRights.SERVICE_QUERY_CONFIG);
            int dwBytesNeeded = 0;
            // Fixed 8 KB buffer; if the configuration needs more, QueryServiceConfig2 fails, and
            // the method reports this and returns false without retrying with dwBytesNeeded.
            ptr = Marshal.AllocHGlobal(8 * 1024);
            int success = Win32API.QueryServiceConfig2(hService, ServiceConfig2InfoLevel.SERVICE_CONFIG_FAILURE_ACTIONS, ptr, 8 * 1024, out dwBytesNeeded);
            if (success == 0) {
                PrintErrorMessage(serviceName, new Win32Exception((Marshal.GetLastWin32Error())).Message);
                return result;
            }
            // lpsaActions points to action data returned with the structure, so it is read here
            // before the buffer is freed in finally.
            SERVICE_FAILURE_ACTIONS sfa = (SERVICE_FAILURE_ACTIONS)Marshal.PtrToStructure(ptr, typeof(SERVICE_FAILURE_ACTIONS));
            // Only the first action is checked: with [restart, none], as SetRestartOnFailure
            // writes them, the result is true, and with no actions it stays false.
            if (sfa.cActions != 0) {
                SC_ACTION sa = (SC_ACTION)Marshal.PtrToStructure(sfa.lpsaActions, typeof(SC_ACTION));
                result = (sa.Type == SC_ACTION_TYPE.SC_ACTION_RESTART);
            }
            return result;
        } catch (Exception e) {
            PrintErrorMessage(serviceName, e.Message);
            return result;
        } finally {
            if (ptr != IntPtr.Zero) {
                Marshal.FreeHGlobal(ptr);
            }
            if (hService != IntPtr.Zero) {
                Win32API.CloseServiceHandle(hService);
            }
        }
    }

    [SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode = true)]
    public bool HasRestartOnFailure() {
        return HasRestartOnFailure(sname);
    }

    [SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode = true)]
    public void SetRestartOnFailure(string serviceName) {
        IntPtr hService = IntPtr.Zero;
        IntPtr ptrFailureActions = IntPtr.Zero;
        IntPtr ptrActions = IntPtr.Zero;
        try {
            hService = OpenService(serviceName, ServiceAccessRights.SERVICE_CHANGE_CONFIG | ServiceAccessRights.SERVICE_START);

            // One buffer holds two consecutive SC_ACTION entries, and the second is written at an
            // offset of one structure size.
            ptrActions = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(SC_ACTION)) * 2);
            {
                // First failure: restart the service after 60000 ms, which is one minute.
                SC_ACTION restartAction =
                    new SC_ACTION
                    {
                        Type = SC_ACTION_TYPE.SC_ACTION_RESTART,
                        Delay = 60000
                    };
                Marshal.StructureToPtr(restartAction, ptrActions, false);
            }
            {
                // Second entry takes no action, so its delay restarts nothing.
                SC_ACTION restartAction =
                    new SC_ACTION
                    {
                        Type = SC_ACTION_TYPE.SC_ACTION_NONE,
                        Delay = 60000
                    };
                Marshal.StructureToPtr(restartAction, ptrActions + Marshal.SizeOf(typeof(SC_ACTION)), false);
            }


            {
                SERVICE_FAILURE_ACTIONS sfa = new SERVICE_FAILURE_ACTIONS();
                // Reset period of zero; cActions must match the two entries written into
                // ptrActions.
                sfa.dwResetPeriod = 0;
                sfa.cActions = 2;
                sfa.lpsaActions = ptrActions;

                ptrFailureActions = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(SERVICE_FAILURE_ACTIONS)));
                Marshal.StructureToPtr(sfa, ptrFailureActions, false);

                // The call reads both buffers, so they are freed only in finally, after it
                // returns.
                int success = Win32API.ChangeServiceConfig2(
                    hService,
                    ServiceConfig2InfoLevel.SERVICE_CONFIG_FAILURE_ACTIONS,
                    ptrFailureActions);
                if (success == 0)
                    PrintErrorMessage(serviceName, new Win32Exception((Marshal.GetLastWin32Error())).Message);
            }
        } catch (Exception e) {
            PrintErrorMessage(serviceName, e.Message);
        } finally {
            if (ptrFailureActions != IntPtr.Zero) {
                Marshal.FreeHGlobal(ptrFailureActions);
            }
            if (ptrActions != IntPtr.Zero) {
                Marshal.FreeHGlobal(ptrActions);
            }
            if (hService != IntPtr.Zero) {
                Win32API.CloseServiceHandle(hService);
            }
        }
    }

    [SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode = true)]
    public void SetRestartOnFailure() {
        SetRestartOnFailure(sname);
    }

    [SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode = true)]
    public void SetDescription(string serviceName, string description) {
        IntPtr hService = IntPtr.Zero;
        IntPtr ptr = IntPtr.Zero;
        try {
            hService = OpenService(serviceName, ServiceAccessRights.SERVICE_CHANGE_CONFIG | ServiceAccessRights.SERVICE_START);
            SERVICE_DESCRIPTION sd = new SERVICE_DESCRIPTION();
            sd.lpDescription = description;
            ptr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(SERVICE_DESCRIPTION)));
            Marshal.StructureToPtr(sd, ptr, false);
            int success = Win32API.ChangeServiceConfig2(hService, ServiceConfig2InfoLevel.SERVICE_CONFIG_DESCRIPTION, ptr);
            if (success == 0)
                PrintErrorMessage(serviceName, new Win32Exception((Marshal.GetLastWin32Error())).Message);
        } catch (Exception e) {
            PrintErrorMessage(serviceName, e.Message);
        } finally {
            if (ptr != IntPtr.Zero) {
                Marshal.FreeHGlobal(ptr);
            }
            if (hService != IntPtr.Zero) {
                Win32API.CloseServiceHandle(hService);
            }
        }
    }

    [SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode = true)]
    public void SetDescription(string description) {
        SetDescription(sname, description);
    }


    [SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode = true)]
    public void ServiceAllowInteractionWithDesktop(string serviceName) {
        IntPtr hService = IntPtr.Zero;
        try {
            hService = OpenService(serviceName, ServiceAccessRights.SERVICE_QUERY_CONFIG | ServiceAccessRights.SERVICE_CHANGE_CONFIG);
            // A failed open was already reported by OpenService, so the change is skipped.
            if (hService != IntPtr.Zero) {
                // Only the service type changes: start type and error control pass
                // SERVICE_NO_CHANGE, and the null and zero arguments leave path, group,
                // dependencies, account and display name as they are.
                if (!Win32API.ChangeServiceConfig(
                    hService, SERVICE_WIN32_OWN_PROCESS | SERVICE_INTERACTIVE_PROCESS,
                               SERVICE_NO_CHANGE, SERVICE_NO_CHANGE,
                               null, null, IntPtr.Zero, null, null,
                               null, null))
                    PrintErrorMessage(serviceName, new Win32Exception((Marshal.GetLastWin32Error())).Message);
            }
        } catch (Exception e) {
            PrintErrorMessage(serviceName, e.Message);
        } finally {
            if (hService != IntPtr.Zero) {
                Win32API.CloseServiceHandle(hService);
            }
        }
    }

    [SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode = true)]
    public void ServiceAllowInteractionWithDesktop() {
        ServiceAllowInteractionWithDesktop(sname);
    }


    [SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode = true)]
    public void ChangeStartType(string serviceName, ServiceStartMode mode) {
        IntPtr hService = IntPtr.Zero;
        try {
            hService = OpenService(serviceName, ServiceAccessRights.SERVICE_QUERY_CONFIG | ServiceAccessRights.SERVICE_CHANGE_CONFIG);
            if (hService != IntPtr.Zero) {
                // ServiceStartMode values equal the Win32 start types, so the cast passes them
                // through unchanged; for example Manual is 3, the demand-start value, and Disabled
                // is 4.
                if (!Win32API.ChangeServiceConfig(
                    hService, SERVICE_NO_CHANGE,
                               (uint)mode, SERVICE_NO_CHANGE,
                               null, null, IntPtr.Zero, null, null,
                               null, null))
                    PrintErrorMessage(serviceName, new Win32Exception((Marshal.GetLastWin32Error())).Message);
            }
        } catch (Exception e) {
            PrintErrorMessage(serviceName, e.Message);
        } finally {
            if (hService != IntPtr.Zero) {
                Win32API.CloseServiceHandle(hService);
            }
        }
    }

    [SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode = true)]
    public void ChangeStartType(ServiceStartMode mode) {
        ChangeStartType(sname, mode);
    }

    #region IDisposable
    /// <summary>
    /// Closes the manager handle and suppresses the finalizer, since nothing is left for it to
    /// close.
    /// </summary>
    public void Dispose() {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    private void Dispose(bool disposing) {
        // The disposed flag makes repeated calls harmless: the handle is closed once and then
        // zeroed.
        if (!disposed) {
            if (SCManager != IntPtr.Zero) {
                Win32API.CloseServiceHandle(SCManager);
                SCManager = IntPtr.Zero;
            }
        }
        disposed = true;
    }

    // This destructor will run only if the Dispose method 
    // does not get called.
    ~ServiceControlManager() {
        Dispose(false);
    }
    #endregion
    #endregion

    #endregion

}
#endregion Class ServiceControlManager
}
