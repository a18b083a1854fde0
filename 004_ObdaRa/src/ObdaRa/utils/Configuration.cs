using System;
using System.Text;
using System.IO;
using System.Windows.Forms;
using System.Diagnostics;
using System.Security.Principal;
using System.Reflection;

using RallaLix.Model.utils;

namespace ObdaRa.Utils
{
    public class LeafBaseConfiguration : RallaLix.Model.utils.Configuration, ILeafConfiguration
    {
        /// <summary>
        /// The per-user root is LocalApplicationData joined with the LeafEnvironment setting,
        /// handed to the base class together with the log name.
        /// </summary>
        protected LeafBaseConfiguration(string logname):base(false, true, string.Empty,
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                RallaLix.Model.Properties.Settings.Default.LeafEnvironment), logname) {

            // Passing false skips the database: this constructor is used by Initialize(logname)
            // for processes that only need paths and logging.
            Init(false);
        }

        protected LeafBaseConfiguration(string logname, string currentappname)
            : base(true, true, currentappname,
                Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                    RallaLix.Model.Properties.Settings.Default.LeafEnvironment), logname) {

            // Passing true moves the database out of the install folder and opens it; appdatapath
            // must already be set by the base constructor before this runs.
            Init(true);
        }

        private void Init(bool openDB){
            if (openDB) {
                // The move must come before DBConnection.Initialize so the connection opens the
                // file at its per-user location rather than an empty or missing one.
                MoveDb(Path.Combine(appdatapath, RallaLix.Model.Properties.Settings.Default.DataDirName));
                DBConnection.Initialize(
                    Path.Combine(Path.Combine(appdatapath, RallaLix.Model.Properties.Settings.Default.DataDirName),
                        RallaLix.Model.Properties.Settings.Default.DBName));
            }
        }


        /// <summary>
        /// Valid only after an Initialize call or a derived constructor has set
        /// Configuration.instance; before that it returns null.
        /// </summary>
        public static ILeafConfiguration Instance {
            get { return (ILeafConfiguration)Configuration.instance; }
        }

        /// <summary>
        /// Falls back to true when the setting cannot be read, so a missing resource does not block
        /// requests.
        /// </summary>
        public override bool EXPECT100CONTINUE {
            get {
                try {
                    return NorvaLor.Properties.Settings.Default.EXPECT100CONTINUE;
                }
                catch {
                    return true;
                }
            }
        }

        public string AppName {
            get { return LeafRegistry.CurrentAppName; }
        }

        public string AppNameExt {
            get { return string.Format("{0}.exe", LeafRegistry.CurrentAppName); }
        }

        public override string FullAppName {
            get { return Path.Combine(this.InstallDir, AppNameExt); }
        }

        public override bool EnableConsole {
            get {
                return NorvaLor.Properties.Settings.Default.ENABLE_CONSOLE;
            }
        }

        /// <summary>
        /// An empty registry value falls back to the current working directory, which depends on
        /// how the process was launched.
        /// </summary>
        public override string InstallDir {
            get {
                if (!StringUtils.IsEmpty(((NorvaLor.LeafBaseRegistry)(LeafRegistry)).InstallDir)) {
                    return ((NorvaLor.LeafBaseRegistry)(LeafRegistry)).InstallDir;
                }
                else {
                    return Environment.CurrentDirectory;
                }
            }
        }
        public override string ApplicationData { get { return appdatapath; } }

        protected static System.Version PaidVesrion = new Version(3, 0);

        public static string DefErrorUserAccountMSG = RallaLix.Model.Properties.Settings.Default.DefErrorUserAccountMSG;

        public static string CryptPswrd = RallaLix.Model.Properties.Settings.Default.CryptPswd;

        /// <summary>
        /// Uniqe Application id.
        /// </summary>
        public static string AppID = RallaLix.Model.Properties.Settings.Default.AppID;

        /// <summary>
        /// Name of the public Leaf (x64).
        /// </summary>
        public static string PublicLeafName = RallaLix.Model.Properties.Settings.Default.PublicLeafName;

        /// <summary>
        /// Name of the internal Leaf (x86).
        /// </summary>
        public static string InternalLeafName = RallaLix.Model.Properties.Settings.Default.InternalLeafName;

        public static string DefaultConfigName = RallaLix.Model.Properties.Settings.Default.DefaultConfigName;

        /// <summary>
        /// Service names..
        /// </summary>
        public static string PublicServiceName = RallaLix.Model.Properties.Settings.Default.PublicServiceName;

        /// <summary>
        /// Service names..
        /// </summary>
        public static string InternalServiceName = RallaLix.Model.Properties.Settings.Default.InternalServiceName;

        /// <summary>
        /// Description of the service.
        /// </summary>
        public static string PublicServiceDescription = RallaLix.Model.Properties.Settings.Default.PublicServiceDescription;

        #region Creating Default Settings

        /// <summary>
        /// Name of the environemnt.
        /// </summary>
        public static string LeafEnvironment = RallaLix.Model.Properties.Settings.Default.LeafEnvironment;
        /// <summary>
        /// Name of the data directory.
        /// </summary>
        public static string DataDirName = RallaLix.Model.Properties.Settings.Default.DataDirName;
        /// <summary>
        /// Log directory
        /// </summary>
        public static string LogDirName = RallaLix.Model.Properties.Settings.Default.LogDirName;
        #endregion

        /// <summary>
        /// Initializes the configuration not opening the database.
        /// </summary>
        /// <param name="logname">Name of the log.</param>
        public static void Initialize(string logname) {
            // Only the first call creates the shared instance; later calls with a different log
            // name are ignored.
            if (Configuration.instance == null) {
                Configuration.instance = new LeafBaseConfiguration(logname);
            }
        }

        #region Getting Documents and Desktop folder (It should be where ?)

        /// <summary>
        /// Gets the documents folder for the current user.
        /// </summary>
        /// <param name="subfolder">The subfolder.</param>
        /// <returns></returns>
        public virtual string GetDocumentsFolder(string subfolder) {
            #region Common Documents folder.
            try {
                // 260 characters is the classic MAX_PATH buffer the shell call expects.
                StringBuilder path = new StringBuilder(260);
                bool bStatus = Win32API.SHGetSpecialFolderPath(System.IntPtr.Zero, path, (int)Win32API.CSIDL.CSIDL_COMMON_DOCUMENTS, false);

                // An empty string, not null, signals failure to callers, the same as in the catch
                // block.
                if (!bStatus || StringUtils.IsEmpty(path.ToString()))
                    return string.Empty;

                string theName = Path.Combine(path.ToString(), RallaLix.Model.Properties.Settings.Default.LeafEnvironment);

                // A non-empty MY_LEAF_FOLDERS setting replaces the LeafEnvironment name rather
                // than nesting under it.
                if (!StringUtils.IsEmpty(NorvaLor.Properties.Settings.Default.MY_LEAF_FOLDERS)) {
                    theName = Path.Combine(path.ToString(), NorvaLor.Properties.Settings.Default.MY_LEAF_FOLDERS);
                }

                if (!Directory.Exists(theName)) {
                    Directory.CreateDirectory(theName);
                }

                // The subfolder is created below the chosen root only when given; empty returns
                // the root itself.
                if (!StringUtils.IsEmpty(subfolder)) {
                    theName = Path.Combine(theName, subfolder);
                    if (!Directory.Exists(theName)) {
                        Directory.CreateDirectory(theName);
                    }
                }
                return theName;
            }
            catch (Exception ex) {
                // Any failure, such as denied access to the shared folder, is reported to the
                // console and turned into an empty result.
                ToConsole("When initializing User Environment there occured exception (Method - GetAPPDATAFolder(...): {0}", ex.Message);
                return string.Empty;
            }
            #endregion
        }

        /// <summary>
        /// Gets the desktop folder for the current user.
        /// </summary>
        /// <returns></returns>
        public virtual string GetDesktopFolder() {
            #region Desktop folder - It is where ?
            try {
                StringBuilder path = new StringBuilder(260);
                // This resolves the all-users desktop, not the current user's, despite the
                // summary.
                bool bStatus = Win32API.SHGetSpecialFolderPath(System.IntPtr.Zero, path, (int)Win32API.CSIDL.CSIDL_COMMON_DESKTOPDIRECTORY, false);

                if (!bStatus || StringUtils.IsEmpty(path.ToString()))
                    return string.Empty;

                string theName = path.ToString();

                if (!Directory.Exists(theName)) {
                    Directory.CreateDirectory(theName);
                }

                return theName;
            }
            catch (Exception ex) {
                ToConsole("When initializing User Environment there occured exception (Method - GetDesktopFolder(...): {0}", ex.Message);
                return string.Empty;
            }
            #endregion
        }

        #endregion

        /// <summary>
        /// Starts the process.
        /// </summary>
        /// <param name="uri">The URI.</param>
        /// <param name="message">The message.</param>
        /// <returns></returns>
        public virtual bool StartProcess(string uri, out string message) {
            try {
                // The uri is passed to explorer as its argument, so a folder path opens a window
                // and other targets are handled by the shell.
                ProcessStartInfo psi = new ProcessStartInfo("explorer");
                psi.Arguments = uri;
                Console.WriteLine(psi.Arguments);

                psi.WindowStyle = ProcessWindowStyle.Normal;
                psi.UseShellExecute = true;

                Process proc = new Process();
                proc.StartInfo = psi;


                proc.Start();
                message = string.Empty;

                return true;
            }
            catch (Exception ex) {
                // Failures return false with the message instead of throwing.
                message = ex.Message;
                ToConsole(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Starts the explorer.
        /// </summary>
        /// <param name="uri">The URI.</param>
        /// <param name="message">The message.</param>
        /// <returns></returns>
        public virtual bool StartExplorer(string uri, out string message) {
            try {
                // Same steps as StartProcess: explorer with the given argument, with the current
                // user's rights.
                ProcessStartInfo psi = new ProcessStartInfo("explorer");
                psi.Arguments = uri;
                Console.WriteLine(psi.Arguments);

                psi.WindowStyle = ProcessWindowStyle.Normal;
                psi.UseShellExecute = true;

                Process proc = new Process();
                proc.StartInfo = psi;

                proc.Start();
                message = string.Empty;

                return true;
            }
            catch (Exception ex) {
                message = ex.Message;
                ToConsole(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Determines whether current version is free version.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if [is free version]; otherwise, <c>false</c>.
        /// </returns>
        public bool IsFreeVersion() {
            // Only the major number is compared: with PaidVesrion 3.0, a calling assembly of 3.5
            // counts as paid, while 2.9 or 4.0 counts as free.
            if (Assembly.GetCallingAssembly().GetName().Version.Major == PaidVesrion.Major)
                return false;
            else
                return true;
        }

        #region Protected methods.
        /// <summary>
        /// Initializes the log file.
        /// </summary>
        /// <param name="filename">The filename.</param>
        protected override void InitializeLogFile(string filename) {
            // Initialize the log file.
            if (Directory.Exists(ApplicationData))
                LogFile.Initialize(Path.Combine(Path.Combine(ApplicationData, RallaLix.Model.Properties.Settings.Default.LogDirName), string.Format("{0}.log", filename)));
        }

        /// <summary>
        /// Creates the default leaf folders.
        /// </summary>
        /// <param name="foldername">The foldername to be created.</param>
        protected override void CreateDefaultLeafFolders(string foldername) {

            // Two older locations are checked, one named by the PublicLeafName setting and one
            // fixed name; each is merged only if it still exists.
            string oldLeafName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                RallaLix.Model.Properties.Settings.Default.PublicLeafName);
            string oldLeafName2006 = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                "Leaf 2006");

            // The folder is created before appdatapath is set, so later steps can rely on it
            // existing.
            if (!Directory.Exists(foldername)) {
                Directory.CreateDirectory(foldername);
            }

            // This is where everythign will be stored.
            appdatapath = foldername;
            // Check the subdirectories of the application.
            CreateSubDirectories(appdatapath);

            // Move old files into new structure.
            if (Directory.Exists(oldLeafName)) {
                // Older folders are merged into the current structure after the subdirectories
                // exist, so moved content has its Data and Log targets in place.
                MoveFolder(oldLeafName, appdatapath);
            }
            // Move old files into new structure.
            if (Directory.Exists(oldLeafName2006)) {
                MoveFolder(oldLeafName2006, appdatapath);
            }

            // Need to initialize...
            mydocspath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        }

        /// <summary>
        /// Creates the sub directories.
        /// </summary>
        /// <param name="destination">The destination.</param>
        private void CreateSubDirectories(string destination) {
            // Create Data Directory
            if (!Directory.Exists(Path.Combine(destination, RallaLix.Model.Properties.Settings.Default.DataDirName))) {
                Directory.CreateDirectory(Path.Combine(destination, RallaLix.Model.Properties.Settings.Default.DataDirName));
            }
            // Create LogPath directory
            if (!Directory.Exists(Path.Combine(destination, RallaLix.Model.Properties.Settings.Default.LogDirName))) {
                Directory.CreateDirectory(Path.Combine(destination, RallaLix.Model.Properties.Settings.Default.LogDirName));
            }
        }

        /// <summary>
        /// Moves the db.
        /// </summary>
        /// <param name="newDblocation">The new data base location.</param>
        private void MoveDb(string newDblocation) {
            // The database is moved only when none exists yet at the target, so an existing
            // per-user copy is never overwritten; File.Move throws if the installed copy is
            // absent, and Init does not catch it.
            if (!File.Exists(Path.Combine(newDblocation, RallaLix.Model.Properties.Settings.Default.DBName))) {
                File.Move(Path.Combine(InstallDir, RallaLix.Model.Properties.Settings.Default.DBName),
                    Path.Combine(newDblocation, RallaLix.Model.Properties.Settings.Default.DBName));
            }
        }
        #endregion

        #region Log functions
        /// <summary>
        /// Creates the log.
        /// </summary>
        /// <param name="source">The source.</param>
        public static void CreateLog(string source) {
            // Create Event log source event.
            try {
                // First check that the source already exists.
                // If also is an error since we are trying to
                // delete the Source of the program since we started
                // the Leaf Messenger. But, for now it is ok.
                if (!EventLog.SourceExists(source))
                    EventLog.CreateEventSource(source, "Application");
                else {
                    // An existing source is deleted and re-created under Application, so a source
                    // previously registered to another log ends up bound to Application.
                    EventLog.DeleteEventSource(source);
                    EventLog.CreateEventSource(source, "Application");
                }
            }
            catch { }
        }

        /// <summary>
        /// Writes the info to log.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="format">The format.</param>
        /// <param name="args">The arguments.</param>
        public static void WriteInfoToLog(string source, string format, params string[] args) {
            try {
                EventLog.WriteEntry(source, string.Format(format, args), EventLogEntryType.Information);
            }
            catch { }
        }

        /// <summary>
        /// Writes the error to log.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="format">The format.</param>
        /// <param name="args">The arguments.</param>
        public static void WriteErrorToLog(string source, string format, params string[] args) {
            try {
                EventLog.WriteEntry(source, string.Format(format, args), EventLogEntryType.Error);
            }
            catch { }
        }

        public static void WriteLog(string source, EventLogEntryType logType, string format, params string[] args) {
            // All log writes swallow every exception, including a format mismatch between format
            // and args, so logging never stops the caller.
            try {
                EventLog.WriteEntry(source, string.Format(format, args), logType);
            }
            catch { }
        }
        #endregion
    }

    /// <summary>
    /// Fixed identifiers shared by callers; changing a value changes every id that compares against
    /// it.
    /// </summary>
    public abstract class DEFAULTID
    {
        public static string DefMember
        {
            get {
                return "NoMembers";
            }
        }
        public static string File
        {
            get {
                return "File";
            }
        }
        public static string XBox
        {
            get {
                return "XBox";
            }
        }
        public static string WMedia
        {
            get {
                return "WMedia";
            }
        }

        public static string RDC
        {
            get {
                return "RDC";
            }
        }
    }

    /// <summary>
    /// Fixed share names; existing shares created under these names will no longer match if a value
    /// changes.
    /// </summary>
    public abstract class DEFAULTSHARENAME
    {
        public static string XBox
        {
            get {
                return "Xbox_LeafNetworks";
            }
        }
        public static string VPN
        {
            get {
                return "VPN_LeafNetworks";
            }
        }
        public static string VNC
        {
            get {
                return "VNC_LeafNetworks";
            }
        }
    }

    /// <summary>
    /// The IM plugin id is read from resources on each access rather than fixed in code.
    /// </summary>
    public abstract class PLUGINID
    {
        public static string IM
        {
            get {
                return NorvaLor.Properties.Settings.Default.IM_PLUGIN;
            }
        }
    }   
}
