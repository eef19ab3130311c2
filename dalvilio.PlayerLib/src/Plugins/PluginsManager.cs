using System;
using System.IO;
using System.Linq;
using System.Reflection;
using dalvilio.PlayerLib.API.Plugins;
using NLog;

namespace dalvilio.PlayerLib.Plugins
{
    /// <summary>
    /// Loads the plugin assemblies of a folder and hands each IPlugin the player API.
    /// </summary>
    public class PluginsManager
    {
        private static readonly Logger ClassLogger = LogManager.GetCurrentClassLogger();
        private static readonly object SyncRoot = new object();
        private static volatile PluginsManager _instance;

        private PluginsManager()
        {
        }

        public static PluginsManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (SyncRoot)
                    {
                        if (_instance == null) _instance = new PluginsManager();
                    }
                }
                return _instance;
            }
        }

        public void LoadPlugins(string folder)
        {
            try
            {
                // A null, empty or missing folder is only logged, and no plugin is loaded.
                if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder))
                {
                    ClassLogger.Info("No plugin folder {0}", folder);
                    return;
                }

                // Only the folder itself is searched, not subfolders, and the file order is
                // whatever the file system returns.
                foreach (var file in Directory.GetFiles(folder, "*.dll"))
                {
                    try
                    {
                        // Each call to LoadPlugins creates and initialises every plugin again,
                        // even for assemblies already loaded.
                        var assembly = Assembly.LoadFrom(file);
                        // GetTypes throws if any type of the assembly cannot load, which skips the
                        // whole file. Each plugin type needs a public parameterless constructor.
                        foreach (var type in assembly.GetTypes().Where(t => typeof(IPlugin).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface))
                        {
                            var plugin = (IPlugin) Activator.CreateInstance(type);
                            ClassLogger.Info("Plugin {0} {1}: {2}", plugin.Name, plugin.Version, plugin.Description);
                            plugin.InitPlugin(MainApi.Instance);
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failure stops only the rest of this file; plugins of this file
                        // initialised before it stay active, and other files still load.
                        ClassLogger.Error(ex, "Plugin {0} could not be loaded", file);
                    }
                }
            }
            catch (Exception ex)
            {
                // Catches errors in listing the folder itself.
                ClassLogger.Error(ex);
            }
        }
    }
}
