/*
 * Holds process-wide configuration as a singleton: Initialize builds it once, and other classes
 * reach it through Instance for registry values, logging, icons, folders and process launching.
 * Construction sets HTTP behaviour and certificate checking, initializes the LeafRegistry,
 * optionally creates the application-data folder and log file, and may open a console. ToConsole
 * and ToConsoleAtOneLine form the shared logging path, used here by the icon, folder and launch
 * helpers when they catch failures. User folders are built under ApplicationData, so they depend
 * on the folder step having run.
 */
using System;
using System.Collections;
using System.IO;
using System.Net.Security;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

using RallaLix.Model;

using NorvaLor;

namespace RallaLix.Model.utils
{
    public partial class Configuration: IConfiguration, IDisposable
	{
		#region Public consts
		public static string DefErrorUserAccountMSG = RallaLix.Model.Properties.Settings.Default.DefErrorUserAccountMSG;

		public static string CryptPswd = RallaLix.Model.Properties.Settings.Default.CryptPswd;
		#endregion

		#region Protected Data

		/// <summary>
		/// The single shared instance stays null until Initialize runs, and Instance returns it as
		/// it is.
		/// </summary>
		protected static Configuration instance = null;
		/// <summary>
		/// Icon caches are keyed by the system icon index passed to GetSystemIcon, and Dispose
		/// clears them.
		/// </summary>
		protected Hashtable smallIcons = new Hashtable();
		protected Hashtable largeIcons = new Hashtable();
		/// <summary>
		/// Both paths stay empty unless the constructor creates the default folders, which happens
		/// only when createlog is true.
		/// </summary>
		protected string mydocspath = string.Empty;
		protected string appdatapath = string.Empty;
		protected string lastChVersion = string.Empty;
		#endregion

		#region Construction

		/// <summary>
		/// Added only for inheritence (overload without creation prirorel.log)
		/// </summary>
		protected Configuration() 
		{ 
			// check for cetificates
			ServicePointManager.Expect100Continue = this.EXPECT100CONTINUE;
			// Combining keeps any earlier callback in the chain. When the chain is invoked as one
			// delegate, its return value is that of the last delegate, here
			// RemoteCertValidCallBack.
			RemoteCertificateValidationCallback last = ServicePointManager.ServerCertificateValidationCallback;
			ServicePointManager.ServerCertificateValidationCallback = 
					(RemoteCertificateValidationCallback)Delegate.Combine(last, 
																		new RemoteCertificateValidationCallback(RemoteCertValidCallBack));
		}
			
		/// <summary>
		/// Uses addappdata both for registry set-up and for deciding whether folders and the log
		/// are created, with a folder named after the application under local application data.
		/// </summary>
		protected Configuration(bool addappdata) : this
			(
				addappdata, 
				addappdata,
				string.Empty,
				Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), ApplicationSettings.AppNameWOExt),
				ApplicationSettings.AppNameWOExt
			)
		{
		}
		
		/// <summary>
		/// Order matters: the parameterless constructor sets networking first, the registry is
		/// initialized before anything reads LeafRegistryManager.Instance, and folders are created
		/// before InitializeLogFile, which checks that ApplicationData exists.
		/// </summary>
		protected Configuration(bool addappdata, bool createlog, string currentappname, string foldername, string logname)
			: this()
		{ 
			// initialize LeafRegistry
			if (StringUtils.IsEmpty(currentappname))
				NorvaLor.LeafRegistryManager.Initialize(addappdata);
			else
                NorvaLor.LeafRegistryManager.Initialize(addappdata, currentappname);

			// create log
			if (createlog)
			{
				CreateDefaultLeafFolders(foldername);											
                this.InitializeLogFile(logname);
			}

			// This runs even when no log is created, and it opens a console only when
			// EnableConsole is set.
			ShowConsole();
		}
		// overrided method
		private static bool RemoteCertValidCallBack(object sender, X509Certificate certificate, X509Chain chain, 
																SslPolicyErrors sslPolicyErrors)
		{
			// Accepts a server certificate only when there are no SSL policy errors.
			return sslPolicyErrors == SslPolicyErrors.None;
		}
		#endregion

		#region Public properetyes

		public virtual bool EXPECT100CONTINUE
		{
			get
			{
				// Falls back to true if reading the setting throws.
				try
				{
					return NorvaLor.Properties.Settings.Default.EXPECT100CONTINUE;
				}
				catch
				{
					return true;
				}
			}
		}
		// FullAppName
		public virtual string FullAppName
		{
			get
			{
				return Path.Combine(NorvaLor.LeafRegistryManager.Instance.InstallDir, ApplicationSettings.AppName);
			}
		}// FullAppName

		// Enable Console
		public virtual bool EnableConsole
		{
			get
			{
				if(NorvaLor.Properties.Settings.Default.ENABLE_CONSOLE)
					return true;
				return false;
			}
		}// Enable Console

		public virtual string InstallDir
		{
			get
			{
				// An empty registry install directory falls back to the process's current
				// directory.
				if (StringUtils.IsEmpty(NorvaLor.LeafRegistryManager.Instance.InstallDir))
				{
					return Environment.CurrentDirectory;
				}
				return NorvaLor.LeafRegistryManager.Instance.InstallDir;
			}
		}

		// Application data
		public virtual string ApplicationData
		{
			get { return this.appdatapath; }
		}// Application Data

		// My documents
		public virtual string MyDocuments
		{
			get { return this.mydocspath; }
		}// My documents

		public virtual LeafRegistryManager LeafRegistry
		{
			get { return NorvaLor.LeafRegistryManager.Instance; }
		}// RallaLix Registry

		// this property is added for optimization update checking
		public virtual string LastCheckedVersion
		{
			get { return this.lastChVersion; }
			set { this.lastChVersion = value; }
		}
		#endregion

		#region static accessor methods

		/// <summary>
		/// Initialize the configuration properties
		/// </summary>
		/// <param name="addappdata">Passed on to the registry initialization and specifies whether the log is created</param>
		public static void Initialize(bool addappdata)
		{
			// A second call is ignored, so the first addappdata value wins.
			if(null == Configuration.instance)
			{
				Configuration.instance = new Configuration(addappdata);
			}
		}

		public static Configuration Instance
		{
			get { return Configuration.instance; }
		}

		public static string AppDescription
		{
			get
			{
				return ApplicationSettings.AppDescription;
			}
		}
		public static string AppName
		{
			get
			{
				return ApplicationSettings.AppNameWOExt;
			}
		}
		
		public static string AppNameExt
		{
			get
			{
				return ApplicationSettings.AppName;
			}
		}
		#endregion

		#region Public methods
		public virtual void Dispose()
		{
			HideConsole();

			if(smallIcons != null)
				smallIcons.Clear();

			if(largeIcons != null)
				largeIcons.Clear();
		}

		/// <summary>
		/// Write to the std INPUT (attention exception might be throuth if no console)
		/// </summary>
		/// <param name="format">Message format</param>
		/// <param name="arg">arguments</param>
		public virtual void ToConsole(string format, params string[] arg)
		{
			try
			{
				// The log gets the message when the registry enables log files and a LogFile has
				// been initialized. Console output is separate and starts with a newline, unlike
				// ToConsoleAtOneLine. Any exception, such as one caused by having no console, is
				// swallowed.
				if (NorvaLor.LeafRegistryManager.Instance.EnableLogFile && LogFile.Instance != null)
					LogFile.Instance.AddString(format, arg);

                if (EnableConsole)
                {
                    Console.Write(Environment.NewLine);
                    Console.Write(format, arg);
                }
			}
			catch
			{
			}
		}


        /// <summary>
        /// Write data to console at one line
        /// </summary>
        /// <param name="format">Message format</param>
        /// <param name="arg">arguments</param>
        public virtual void ToConsoleAtOneLine(string format, params string[] arg)
        {
            try
            {
                // Works like ToConsole but writes no leading newline, so successive calls continue
                // on one console line.
                if (NorvaLor.LeafRegistryManager.Instance.EnableLogFile && LogFile.Instance != null)
                   LogFile.Instance.AddString(format, arg);

                if (EnableConsole)
                    Console.Write(format, arg);
            }
            catch
            {
            }
        }


		#region Icon methods
		/// <summary>
		/// Extracts an icon only on the first request for an index and caches it per size. If
		/// extraction yields a zero handle, nothing is cached and the Hashtable lookup returns
		/// null.
		/// </summary>
		public virtual Icon GetSystemIcon(int index, bool largeIcon)
		{
			if(largeIcon)
			{
				if(!largeIcons.ContainsKey(index))
				{
					IntPtr[] phiconLarge = new IntPtr[1];
					// The one-element array goes in the large-icon slot here and in the small-icon
					// slot below, selected by largeIcon.
					Win32API.ExtractIconExHelper(index, largeIcon ? phiconLarge : null, largeIcon ? null : phiconLarge, (uint) 1);
					if((int) phiconLarge[0] != 0)
					{
						largeIcons.Add(index, System.Drawing.Icon.FromHandle(phiconLarge[0]));
					}
				}
				return (Icon) largeIcons[index];
			}

			if(!smallIcons.ContainsKey(index))
			{
				IntPtr[] phiconLarge = new IntPtr[1];
				Win32API.ExtractIconExHelper(index, largeIcon ? phiconLarge : null, largeIcon ? null : phiconLarge, (uint) 1);
				if((int) phiconLarge[0] != 0)
				{
					smallIcons.Add(index, System.Drawing.Icon.FromHandle(phiconLarge[0]));
				}
			}
			return (Icon) smallIcons[index];
		}

		public virtual Icon GetIconNewSize(Icon source, int newwidth, int newhight)
		{
			Icon ret = null;

			try
			{
				Bitmap orig = null;
				// Scales the icon's bitmap to the requested size; a null source leaves ret null.
				if(source != null)
					orig = new Bitmap(source.ToBitmap(), newwidth, newhight);

				if(orig != null)
				{
					// The icon is built from a new HICON, so the scaled bitmap can be disposed
					// right after.
					ret = System.Drawing.Icon.FromHandle(orig.GetHicon());
					orig.Dispose();
				}
			}
			catch(Exception ex)
			{
				ToConsole("Exception occured when loading of icon - {0}.", ex.Message);
			}

			return ret;
		}

		public virtual Icon GetIcon(Bitmap source, int newwidth, int newhight)
		{
			Icon ret = null;

			try
			{
				Bitmap orig = null;
				// Uses the same scaling as GetIconNewSize but starts from a bitmap.
				if(source != null)
					orig = new Bitmap(source, newwidth, newhight);

				if(orig != null)
				{
					ret = System.Drawing.Icon.FromHandle(orig.GetHicon());
					orig.Dispose();
				}
			}
			catch(Exception ex)
			{
				ToConsole("Exception occured when loading of icon - {0}.", ex.Message);
			}

			return ret;
		}

		public virtual Icon GetIconNewSize(Icon source, int index)
		{
			try
			{
				// Picks the entry at index from the icons that IconEx exposes for source; any
				// exception returns null.
				IconEx iconex = new IconEx(source);
				return iconex.Items[index].Icon;
			}
			catch
			{
			}
			return null;
		}

		public virtual Bitmap GetImageNewSize(Bitmap source, int newwidth, int newhight)
		{
			Bitmap ret = null;

			try
			{
				if(source != null)
					ret = new Bitmap(source, newwidth, newhight);
			}	
			catch(Exception ex)
			{
				ToConsole("Exception occured when loading of icon - {0}.", ex.Message);
			}
			return ret;
		}
		#endregion
		
		public virtual string GetSpecialFolderPath(Win32API.CSIDL idplace)
		{
			// 260 characters is the Windows MAX_PATH length. A failed call or an empty result
			// returns an empty string.
			StringBuilder pszPath = new StringBuilder(260);
			bool res = Win32API.SHGetSpecialFolderPath(IntPtr.Zero, pszPath, (int) idplace, false);
			if (!res || StringUtils.IsEmpty(pszPath.ToString()))  
			{
				return string.Empty;
			}
			return pszPath.ToString();
		}

		public virtual bool StartIExplorer(string uri, out string message)
		{
			try
			{
				message = string.Empty;
				FileAssociation fba = new FileAssociation();
				// When uri parses as an absolute URI, the executable associated with its scheme,
				// for example http, is started with uri as its argument. Otherwise the shell opens
				// uri directly.
				if (fba.GetUrlScheme(uri))
				{
					ProcessStartInfo info = new ProcessStartInfo(fba.Get(), uri);
					// Writes the arguments to the console regardless of EnableConsole.
					Console.WriteLine(info.Arguments);
					info.WindowStyle = ProcessWindowStyle.Normal;
					info.UseShellExecute = true;
		
					Process proc = new Process();
					proc.StartInfo = info;
					proc.Start();
				}
				else
				{
					System.Diagnostics.Process.Start(uri);
				}

				return true;
			}
			catch(Exception  e)
			{
                // On failure the message goes both to the caller and to ToConsole, and false is
                // returned.
                message = e.Message;

				ToConsole(e.Message);
				return false;
			}
		}
        public virtual bool StartProcess(ProcessStartInfo info, out string message)
		{
			try
			{
				message = string.Empty;
                System.Diagnostics.Process.Start(info);

                return true;
			}
			catch(Exception  e)
			{
                message = e.Message;

				ToConsole(e.Message);
				return false;
			}
		}
		#endregion

		#region files/directories operatings and settings

		#region copy, move, delete
		/// <summary>
		/// Copies multiple files
		/// </summary>
		/// <param name="sourceFolder"></param>
		/// <param name="destFolder"></param>
		public virtual void CopyFolder(string sourceFolder, string destFolder)
		{
			if (!Directory.Exists(destFolder))
				Directory.CreateDirectory(destFolder);
			// Copies files first, then recurses into each subfolder under the same name. File.Copy
			// without overwrite throws if a target file exists, and exceptions propagate to the
			// caller.
			string[] files = Directory.GetFiles(sourceFolder);
			foreach (string file in files)
			{
				string name = Path.GetFileName(file);
				string dest = Path.Combine(destFolder, name);
				File.Copy(file, dest);
			}
			string[] folders = Directory.GetDirectories(sourceFolder);

			foreach (string folder in folders)
			{
				string name = Path.GetFileName(folder);
				string dest = Path.Combine(destFolder, name);
				CopyFolder(folder, dest);
			}
		}

		/// <summary>
		/// Moves multiple files
		/// </summary>
		/// <param name="sourceFolder"></param>
		/// <param name="destFolder"></param>
		public virtual void MoveFolder(string sourceFolder, string destFolder)
		{
			// The source is deleted only after the whole copy succeeds. An exception during
			// copying leaves the source in place, possibly with a partial copy at the destination.
			CopyFolder(sourceFolder, destFolder);
			Directory.Delete(sourceFolder, true);
		}
		#endregion
		#endregion

		#region User operatings/settings and directory environment methods
		public virtual bool CreateUserEnvironment(string userId)
		{
			try
			{				
				// The user folder and share layout are created first, because the template files
				// below are copied into shares\config\types.
				string userdir = this.GetUserDir(userId);
				this.Createp2pDirs(userdir);

                // Copy the standard settings file to the user's settings
                string sourceFile = String.Format(@"{0}\{1}", this.InstallDir, "FileShare.xml");
                string destFile = String.Format(@"{0}\{1}\{2}\{3}\{4}", userdir, "shares", "config", "types", "FileShare.xml");
                // Each template is copied only when it exists in the install directory and the
                // user has no copy yet, so later user changes are kept.
                if (File.Exists(sourceFile) && !File.Exists(destFile))
                    File.Copy(sourceFile, destFile);

                // Copy the standard settings file to the user's settings
                sourceFile = String.Format(@"{0}\{1}", this.InstallDir, "XBoxShare.xml");
                destFile = String.Format(@"{0}\{1}\{2}\{3}\{4}", userdir, "shares", "config", "types", "XBoxShare.xml");
                if (File.Exists(sourceFile) && !File.Exists(destFile))
                    File.Copy(sourceFile, destFile);
                
                // Copy the standard settings file to the user's settings
                sourceFile = String.Format(@"{0}\{1}", this.InstallDir, "WindowsMediaShare.xml");
                destFile = String.Format(@"{0}\{1}\{2}\{3}\{4}", userdir, "shares", "config", "types", "WindowsMediaShare.xml");
                if (File.Exists(sourceFile) && !File.Exists(destFile))
                    File.Copy(sourceFile, destFile);
                
                // Copy the standard settings file to the user's settings
                sourceFile = String.Format(@"{0}\{1}", this.InstallDir, "VNCShare.xml");
                destFile = String.Format(@"{0}\{1}\{2}\{3}\{4}", userdir, "shares", "config", "types", "VNCShare.xml");
                if (File.Exists(sourceFile) && !File.Exists(destFile))
                    File.Copy(sourceFile, destFile);
			    
				return true;
			}
			catch(Exception ex)
			{
				// Any failure in folder creation or copying is logged and reported as false.
				ToConsole("The User Environment initializing threw exception (Method - CreateUserEnvironment(...): {0}", ex.Message);
				return false;
			}
		}

		private void Createp2pDirs(string defPath)
		{
			string path = String.Format(@"{0}\{1}", defPath, "shares");
            if (!Directory.Exists(path))
                Directory.CreateDirectory(path);

            path = String.Format(@"{0}\{1}\{2}", defPath, "shares", "list");
            if (!Directory.Exists(path))
                Directory.CreateDirectory(path);

			// Creates shares\list\1 through shares\list\N, with N from ShareCount (currently 4),
			// matching the TypeOfShare numbers File=1 through RDC=4.
			for(int i = 0; i < TypeOfShare.ShareCount(); i++)
			{
				string sndPath = String.Format("{0}\\{1}", path, (i+1).ToString());
				if(!Directory.Exists(sndPath))
					Directory.CreateDirectory(sndPath);
			}

            path = String.Format(@"{0}\{1}\{2}", defPath, "shares", "config");
            if (!Directory.Exists(path))
                Directory.CreateDirectory(path);

			path = String.Format(@"{0}\{1}", path, "types");
			if(!Directory.Exists(path))
				Directory.CreateDirectory(path);
		}//Createp2pDirs

		public virtual string GetUserDir(string userId)
		{
			string userdir = string.Format(@"{0}\{1}", this.ApplicationData, userId);
			try
			{
				// user directory
				if(!Directory.Exists(userdir))
				{
					Directory.CreateDirectory(userdir);
				}
			}
			catch(Exception ex)
			{
				ToConsole("The User Directory initializing threw exception (Method - IsUserDir(...): {0}", ex.Message);
				return string.Empty;
			}
			return userdir;
		}//GetUserDir
		#endregion

		#region protected methods
		// create rallalix folders
		protected virtual void CreateDefaultLeafFolders(string foldername)
		{
			// create app data directory
			if(!Directory.Exists(foldername))
			{
				Directory.CreateDirectory(foldername);
			}
			// These are assigned only here, so ApplicationData and MyDocuments remain empty when
			// the constructor skips this step.
			this.appdatapath = foldername;

			this.mydocspath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);			
		}

		/// <summary>
		/// Show the application console
		/// </summary>
		protected virtual void ShowConsole()
		{
			try 
			{
                // Opens a console only when EnableConsole is set; HideConsole releases it under
                // the same condition.
                if(EnableConsole)
				    Win32API.AllocConsoleHelper();
			}
			catch
			{
			}
		}

		/// <summary>
		/// Hide the application console
		/// </summary>
		protected virtual void HideConsole()
		{
			try 
			{
                if(EnableConsole)
				    Win32API.FreeConsoleHelper();
			}
			catch
			{
			}
		}

		/// <summary>
		/// Initialize LeafLog file
		/// </summary>
		protected virtual void InitializeLogFile(string filename)
		{
			// LEAFLOG
			if (Directory.Exists(this.ApplicationData))
				LogFile.Initialize(Path.Combine(this.ApplicationData, string.Format("{0}.log", filename)));
		}
		#endregion
	}//Configurattion class
}
