/*
 * Adds an application to the Windows Firewall exception list. The constructor prepares a COM
 * authorized-application entry for the given name and path, open to all remote addresses and IP
 * versions. AddAppToExcepList applies the entry to the current firewall profile before Windows
 * Vista and otherwise hands it to an IFwMgr6 type from a separate assembly. Dispose releases the
 * COM objects.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;

using NorvaLor;
using NetFwTypeLib;

namespace RallaLix.Model.utils
{
	/// <summary>
	/// Summary description for FwMgr.
	/// </summary>
	public class FwMgr : IDisposable
	{
		private INetFwMgr fwMgr = null; 
		private INetFwAuthorizedApplication nfautapp = null;

		public FwMgr(string alias, string path)
		{
			fwMgr = (INetFwMgr)new NetFwMgr();
			nfautapp = (INetFwAuthorizedApplication)new NetFwAuthorizedApplication();

			nfautapp.Name = alias;
			nfautapp.ProcessImageFileName = path;
			nfautapp.RemoteAddresses = "*";
			nfautapp.Scope = (NET_FW_SCOPE_) (NET_FW_SCOPE_.NET_FW_SCOPE_ALL);
			nfautapp.IpVersion = (NET_FW_IP_VERSION_) (NET_FW_IP_VERSION_.NET_FW_IP_VERSION_ANY);
			nfautapp.Enabled = true;
		}

		~FwMgr()
		{
			this.Dispose();
		}

		public bool AddAppToExcepList()
		{
			try
			{
				if (Environment.OSVersion.Version.Major < 6 ) // for windows below vista (Vista < WV <  WinXP SP2)
				{
					VerifyProfile(fwMgr.LocalPolicy.GetProfileByType(NET_FW_PROFILE_TYPE_.NET_FW_PROFILE_CURRENT),nfautapp);
					return true;
				}
				else
				{
					return AddAppToExcepList(nfautapp.Name, nfautapp.ProcessImageFileName);
				}
			}
			catch{}
			return false;
		}

		private void VerifyProfile(INetFwProfile profile, INetFwAuthorizedApplication nfautapp)
		{
			// An entry with the same executable path counts as present, so repeated calls add no
			// duplicate.
			if (LookingforNetFwAuthorizedApplication(profile))
				return;
			if (nfautapp != null)
				profile.AuthorizedApplications.Add(nfautapp);
		} 

		private bool LookingforNetFwAuthorizedApplication(INetFwProfile profile)
		{
			// Matching is by executable path only, not by name.
			foreach (INetFwAuthorizedApplication app in profile.AuthorizedApplications )
			{
				if (app.ProcessImageFileName == this.nfautapp.ProcessImageFileName)
				{
					// name is empty -> fill it again
					if (app.Name.Trim() == string.Empty)
						app.Name = nfautapp.Name;
					return true;
				}
			}    

			// enable the file and print sharing service
			INetFwService service = profile.Services.Item(NET_FW_SERVICE_TYPE_.NET_FW_SERVICE_FILE_AND_PRINT);
			service.Enabled = true;

			return false;
		}

		private bool AddAppToExcepList(string name, string path)
		{
			try
			{
				// The assembly named in settings is loaded from this assembly's folder. The first
				// type implementing IFwMgr6 is created and does the work; if no such type exists
				// or any exception occurs, the result is false.
				Assembly a = Assembly.LoadFrom(Path.Combine(new System.IO.FileInfo(Assembly.GetExecutingAssembly().Location).DirectoryName, 
					RallaLix.Model.Properties.Settings.Default.FW_ASSEMBLY));
				Type[] types = a.GetTypes();

				BindingFlags nonstaticmethods = BindingFlags.DeclaredOnly | BindingFlags.Public | 
					BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
				foreach(Type type in types)
				{
					Type[] ints = type.GetInterfaces();
					foreach(Type intr in ints)
					{
						if (intr == typeof(IFwMgr6))
						{
							MethodInfo[] methods = type.GetMethods(nonstaticmethods);

							IFwMgr6 methodinc = (IFwMgr6)Activator.CreateInstance(type);
							if (methodinc != null)
								return methodinc.AddAppToExcepList(name, path);
							return false;
						}
					}
				}
			}
			catch(Exception ex)
			{
				Configuration.Instance.ToConsole(ex.Message);
			}
			return false;
		}

		#region IDisposable Members

		public void Dispose()
		{
			// Releases the COM references created in the constructor.
			if (nfautapp != null) Marshal.ReleaseComObject(nfautapp);
			if (fwMgr != null) Marshal.ReleaseComObject(fwMgr);
		}

		#endregion
	}
}
