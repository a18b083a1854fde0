using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Xml;
using p2pclient;

namespace LeafPluginManager.p2p.Plugin
{
	/// <summary>
	/// Loads the p2p plug-ins listed in the install folder's p2pplugins.xml, one element a
	/// plug-in: &lt;Plugin Name="XBox" Assembly="file.dll" Class="Namespace.Type" /&gt;, the assembly
	/// beside the list. Init loads and initializes them, Start/Stop begin and end them (log in and
	/// out), Destroy lets them go.
	/// </summary>
	public class PluginManager
	{
		public const string PLUGIN_LIST = "p2pplugins.xml";

		private string installDir = null;
		private P2PClientManager p2pCliMgr = null;
		private ArrayList plugins = new ArrayList();

		public PluginManager(string installDir, P2PClientManager p2pCliMgr)
		{
			this.installDir = installDir;
			this.p2pCliMgr = p2pCliMgr;
		}

		/// <summary>
		/// With no list in the install folder no plug-in is loaded.
		/// </summary>
		public void Init()
		{
			string list = Path.Combine(installDir, PLUGIN_LIST);
			if (!File.Exists(list))
				return;

			XmlDocument doc = new XmlDocument();
			doc.Load(list);
			foreach (XmlElement node in doc.DocumentElement.GetElementsByTagName("Plugin"))
			{
				Assembly assembly = Assembly.LoadFrom(Path.Combine(installDir, node.GetAttribute("Assembly")));
				Plugin plugin = (Plugin)assembly.CreateInstance(node.GetAttribute("Class"), false);
				plugin.Attach(node.GetAttribute("Name"), p2pCliMgr);
				plugin.Init(installDir);
				plugins.Add(plugin);
			}
		}

		public void Start()
		{
			foreach (Plugin plugin in plugins)
				plugin.Begin();
		}

		public void Stop()
		{
			foreach (Plugin plugin in plugins)
				plugin.End();
		}

		public void Destroy()
		{
			foreach (Plugin plugin in plugins)
				plugin.Destroy();
			plugins.Clear();
		}

		/// <returns>The plug-in listed under that name, or null.</returns>
		public Plugin getPluginByName(string name)
		{
			foreach (Plugin plugin in plugins)
				if (plugin.Name == name)
					return plugin;
			return null;
		}
	}
}
