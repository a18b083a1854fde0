/*
 * Fetches a version XML through Downloader, keeps its Available, Required and Upgrade values, and
 * ranks the current version against them to pick an UpdateState. CheckVersion calls LoadVersion
 * itself, so no separate set-up call is needed. The three properties mean something only after a
 * load. Failures end as false or NOTHING and are not thrown.
 */
using System;
using System.Net;
using System.Xml;
using System.Windows.Forms;
using System.Globalization;

using RallaLix.Model;
using NorvaLor;

namespace RallaLix.Model.utils
{
	/// <summary>
	/// Checks the update of the system
	/// </summary>
	public class AppUpdateManager : IDisposable
	{
		#region Protected Data
			private string availableVer = String.Empty;
			private string upgradeVer = String.Empty;			
			private string requiredVer = String.Empty;
		#endregion

		#region Construstion, Destructor
			public AppUpdateManager()
			{
			}
			~AppUpdateManager()
			{
				this.Dispose();
			}
		#endregion
	

		#region Public Methods
		public bool LoadVersion(Form owner, IWebProxy proxy)
		{
			try 
			{
				Downloader net = new Downloader(proxy);
				// Download returns an empty string on any failure, and LoadXml then throws, so a
				// failed fetch lands in the catch and returns false.
				string cfg = net.Download(NorvaLor.Properties.Settings.Default.LINK_VERSION_APP);

				XmlDocument doc = new XmlDocument();
				doc.LoadXml(cfg);
				// The nested checks stop at the first missing element but still return true,
				// leaving the later fields as they were.
				XmlNodeList versions = doc.GetElementsByTagName("Version");
				if (versions.Count > 0)
				{
					versions = doc.GetElementsByTagName("Available");
					if (versions.Count > 0)
					{
						this.availableVer = versions[0].InnerText;
					
						versions = doc.GetElementsByTagName("Required");
						if (versions.Count > 0)
						{
							this.requiredVer = versions[0].InnerText;

							versions = doc.GetElementsByTagName("Upgrade");
							if (versions.Count > 0)
							{
								this.upgradeVer = versions[0].InnerText;
							}
							else
							{
								// Any non-negative current version compares greater than "-1". A
								// missing Upgrade element therefore makes the checks below return
								// UPGRADE rather than UPDATE.
								this.upgradeVer = (-1).ToString();
							}
						}
					}
				}
	
				return true;
			} 
			catch (Exception) 
			{
				return false;
			}
		}

		public UpdateState CheckVersion(Form owner, bool comparetoLV, IWebProxy proxy)
		{
			try
			{
				if (this.LoadVersion(owner, proxy))
				{
					if (Configuration.Instance.LeafRegistry.CurrentVersion == string.Empty)
						return UpdateState.NOTHING;

					string current = Configuration.Instance.LeafRegistry.CurrentVersion;
                    // With comparetoLV, a version already reported by an earlier check becomes the
                    // baseline, so the same Available version does not raise a state twice.
                    if(comparetoLV && (Configuration.Instance.LastCheckedVersion != string.Empty))
                        current = Configuration.Instance.LastCheckedVersion;

                    // This is recorded before ranking, so the next comparetoLV check starts from
                    // this Available value whatever state is returned.
                    Configuration.Instance.LastCheckedVersion = this.AvailableVer;

					if(CompareVersions(current, this.AvailableVer) == 0) 
						return UpdateState.NOTHING;

					// compare version
					if(CompareVersions(current, this.RequiredVer) < 0) 
					{
						if(CompareVersions(current, this.UpgradeVer) < 0) 
						{
							return UpdateState.UPDATE;
						}
						if(CompareVersions(current, this.UpgradeVer) >= 0) 
						{
							return UpdateState.UPGRADE;
						}
					}
					
					if(CompareVersions(this.RequiredVer, current) <= 0 && CompareVersions(current, this.AvailableVer) < 0) 
					{
						if(CompareVersions(current, this.UpgradeVer) < 0) 
						{
							return UpdateState.UPDATE;
						}
						if(CompareVersions(current, this.UpgradeVer) >= 0) 
						{
							return UpdateState.UPGRADE;
						}
					}

                    Configuration.Instance.LastCheckedVersion = Convert.ToString(this.AvailableVer, CultureInfo.InvariantCulture);
				}

				return UpdateState.NOTHING;
			}
			catch(Exception ex)
			{
				Configuration.Instance.ToConsole("When checking of the version have occured error {0}", ex.Message);
				return UpdateState.NOTHING;
			}
		}

		/// <summary>
		/// Splits both strings on dots and pads the shorter one with "0", so "1.0" equals "1".
		/// Segments that both parse as integers compare numerically ("1.10" &gt; "1.9"), others
		/// compare ordinally, and the first unequal segment decides.
		/// </summary>
		private static int CompareVersions(string a, string b)
		{
			string[] pa = a.Split('.');
			string[] pb = b.Split('.');
			for (int i = 0; i < Math.Max(pa.Length, pb.Length); i++)
			{
				string sa = i < pa.Length ? pa[i] : "0";
				string sb = i < pb.Length ? pb[i] : "0";
				long na, nb;
				int c;
				if (long.TryParse(sa, NumberStyles.Integer, CultureInfo.InvariantCulture, out na) &&
					long.TryParse(sb, NumberStyles.Integer, CultureInfo.InvariantCulture, out nb))
					c = na.CompareTo(nb);
				else
					c = String.CompareOrdinal(sa, sb);
				if (c != 0)
					return c;
			}
			return 0;
		}

		#endregion

		#region Public Properties
		public string AvailableVer
		{
			get { return this.availableVer; }
		}
		public string UpgradeVer
		{
			get { return this.upgradeVer; }
		}
		public string RequiredVer
		{
			get { return this.requiredVer; }
		}
		#endregion
	
		#region IDisposable Members

		public void Dispose()
		{
		}
		
		#endregion
	}
}
