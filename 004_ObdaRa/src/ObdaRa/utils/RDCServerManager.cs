/*
 * Runs the lnrdc.exe helper from the configured install directory, with -install when Start is
 * called and -uninstall when Stop is called, and asks for elevation on Windows version 6 and
 * later. The rdcProc field links the two calls: Start launches only while it is null, Stop
 * launches the uninstaller only while it is set, and Dispose then clears it, so a Stop without a
 * successful Start only logs. Deriving from MarshalByRefObject with a null lease lets the instance
 * be called across application domains for as long as its domain lives.
 */
namespace ObdaRa.Utils
{
    using System.IO;
    using System.Security.Permissions;
    using System.Diagnostics;
    using System;
    using System.Threading;    
    #region Class RDCServerManager

    public class RDCServerManager: MarshalByRefObject
    {
        /// <summary>
        /// File name that both Start and Stop join to LeafBaseConfiguration.Instance.InstallDir to
        /// build the full path.
        /// </summary>
        protected const string rdcServerName = "lnrdc.exe";

        /// <summary>
        /// Launched installer process; null means no install run is recorded, and both Start and
        /// Stop test it.
        /// </summary>
        protected Process rdcProc;

        #region public RDCServerManager()

        public RDCServerManager() {
            rdcProc = null;
        }
        #endregion


        #region public RDCServerManager ? destructor
        /// <summary>
        /// Releases only the Process wrapper; disposing it does not end the external helper.
        /// </summary>
        ~RDCServerManager() {
            Dispose();
        }
        #endregion


        #region public void Dispose()    

        public void Dispose() {
            if (rdcProc != null) {
                rdcProc.Dispose();
                rdcProc = null;
            }
        }
        #endregion


        #region public void Start()
        public void Start() {
            try {
                // When IsFreeVersion reports true, nothing is launched and rdcProc stays null, so
                // a later Stop launches nothing either.
                if (LeafBaseConfiguration.Instance.IsFreeVersion()) {
                    return;
                }
                //run installer
                string fname = Path.Combine(LeafBaseConfiguration.Instance.InstallDir, RDCServerManager.rdcServerName);
                ProcessStartInfo procInfo = new ProcessStartInfo(fname);
                procInfo.Arguments = "-install";
                // Major version 6 and up request elevation through the shell; the runas verb works
                // only because UseShellExecute is set to true below.
                if (Environment.OSVersion.Version.Major >= 6) {
                    //run as administrator
                    procInfo.Verb = "runas"; 
                }
                procInfo.WindowStyle = ProcessWindowStyle.Normal;
                procInfo.UseShellExecute = true;
                
                // Keeps a second installer from launching while an earlier launch is still
                // recorded.
                if (rdcProc == null) {
                    rdcProc = new Process();
                    rdcProc.StartInfo = procInfo;
                    rdcProc.Start();
                    // Blocks up to 5000 ms for the helper to become idle and then always 5000 ms
                    // more, so a successful Start can take about ten seconds.
                    rdcProc.WaitForInputIdle(5000);                    
                    Thread.Sleep(5000);//wait at least 5 secs before invoking any calls to service
                    LeafBaseConfiguration.Instance.ToConsole("RDCServer is started successfully.");                    
                }
                
            }
            catch(Exception e) {
                // A failure, such as a declined elevation prompt, is logged, and Dispose resets
                // rdcProc so that a later Start can try again.
                LeafBaseConfiguration.Instance.ToConsole("RDCServerManager.Start exception: {0}", e.Message);
                Dispose();
            }
        }
        #endregion public void Start()

        #region public void Stop()
        public void Stop() {            
            try {
                try {
                    //run uninstaller
                    string fname = Path.Combine(LeafBaseConfiguration.Instance.InstallDir, RDCServerManager.rdcServerName);
                    ProcessStartInfo procInfo = new ProcessStartInfo(fname);
                    procInfo.Arguments = "-uninstall";
                    if (Environment.OSVersion.Version.Major >= 6) {
                        //run as administrator
                        procInfo.Verb = "runas";
                    }
                    procInfo.WindowStyle = ProcessWindowStyle.Normal;
                    procInfo.UseShellExecute = true;

                    if (rdcProc != null) {
                        rdcProc = new Process();
                        rdcProc.StartInfo = procInfo;
                        rdcProc.Start();
                        // Waits at most 3000 ms for the uninstaller; the success message below is
                        // logged whether or not it has exited, and also when nothing was launched.
                        rdcProc.WaitForExit(3000);
                    }
                    LeafBaseConfiguration.Instance.ToConsole("RDCServer is stopped successfully.");
                }
                catch (Exception e) {
                    LeafBaseConfiguration.Instance.ToConsole("RDCServerManager.Stop exception: {0}", e.Message);                    
                }
            }
            finally {
                // Runs on every path, so rdcProc is null afterwards and a new Start can launch
                // again.
                Dispose();
            }
        }
        #endregion public void Stop()


        #region public override object InitializeLifetimeService() 
        [SecurityPermissionAttribute(SecurityAction.Demand, Flags = SecurityPermissionFlag.Infrastructure)]
        public override object InitializeLifetimeService() {
            // A null lease never expires, so the remoted object is not collected between calls.
            return null;
        }
        #endregion 
    }
    #endregion Class RDCServerManager

}
