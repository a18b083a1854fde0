using System;
using System.Collections;
using System.IO;
using System.Reflection;

using ObdaRa.Utils;
using RallaLix.Model.plugin;

namespace utils.plugins
{
    /// <summary>
    /// The client's plug-ins: each is an assembly in the install folder whose file name is its id
    /// (PLUGINID), and one instance of its IPlugin class serves the whole process.
    /// </summary>
    public class PluginManager
    {
        private static PluginManager instance;

        private Hashtable plugins = new Hashtable();

        /// <summary>
        /// Loads every plug-in the client knows (PLUGINID.IM) from LeafBaseConfiguration's install folder.
        /// </summary>
        public static void Initialize()
        {
            PluginManager manager = new PluginManager();
            manager.Load(PLUGINID.IM);
            instance = manager;
        }

        public static PluginManager Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// The plug-in loaded under this id, or null.
        /// </summary>
        public object GetPlugin(string id)
        {
            return plugins[id];
        }

        private void Load(string id)
        {
            Assembly assembly = Assembly.LoadFrom(Path.Combine(LeafBaseConfiguration.Instance.InstallDir, id));
            foreach (Type type in assembly.GetExportedTypes())
            {
                if (typeof(IPlugin).IsAssignableFrom(type) && !type.IsAbstract)
                {
                    plugins[id] = Activator.CreateInstance(type);
                    return;
                }
            }
        }
    }
}
