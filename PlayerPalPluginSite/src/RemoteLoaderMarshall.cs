/*
 * Publishes the plugins of one assembly over remoting. Each exported concrete class implementing
 * the requested interface is created and given settings, and it is started if it is an IPlugin.
 * Each library is added to _Libraries as it is found. A search index is handed the libraries
 * collected up to that moment, so it sees only libraries whose assemblies were marshalled earlier.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.Remoting;
using PlayerPalPlugin;
using PlayerPalPlugin.Search;

namespace PlayerPalPluginSite
{
    public partial class RemoteLoader
    {
        /// <summary>
        /// Creates each public class of the assembly that implements the interface, starts it and
        /// publishes it on the channel as "Player", "Library" or "searchIndex".
        /// </summary>
        private void Marshall(Assembly assembly, Type interfaceType, bool isReload)
        {
            Type[] types;
            try
            {
                types = assembly.GetExportedTypes();
            }
            catch (Exception exc)
            {
                // Libraries beside the plugins may not load on their own; they hold no plugin.
                logger.DebugException("Skipped " + assembly.FullName, exc);
                return;
            }
            string appData = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\PlayerPal";
            foreach (Type type in types)
            {
                // Interfaces, abstract classes and classes that do not implement the requested
                // interface are skipped.
                if (!type.IsClass || type.IsAbstract || !interfaceType.IsAssignableFrom(type))
                    continue;

                // A class without a public parameterless constructor makes this throw, and nothing
                // here catches it, so the remaining types of the assembly are not published.
                object instance = Activator.CreateInstance(type);
                PluginSettings settings;
                string uri;
                if (interfaceType == typeof(ISearchIndex))
                {
                    string configFilePath = Path.Combine(AppDomain.CurrentDomain.RelativeSearchPath, "IndexSettings.xml");
                    settings = new SearchPluginSettings(appData, configFilePath, (ILibrary[])_Libraries.ToArray(typeof(ILibrary)), isReload);
                    uri = "searchIndex";
                }
                else
                {
                    settings = new PluginSettings(appData, isReload);
                    // Any interface other than ISearchIndex and IPlayer is published under the
                    // name "Library".
                    uri = interfaceType == typeof(IPlayer) ? "Player" : "Library";
                    if (interfaceType == typeof(ILibrary))
                        _Libraries.Add(instance);
                }

                IPlugin plugin = instance as IPlugin;
                if (plugin != null)
                {
                    // The handler is attached before Start, so a reload requested during start-up
                    // still reaches it.
                    plugin.ReloadRequested += new EventHandler(instance_ReloadRequested);
                    plugin.Start(settings);
                    _LoadedPlugins.Add(plugin);
                }
                // The instance is published whether or not it is an IPlugin. A class that does not
                // derive from MarshalByRefObject throws here.
                RemotingServices.Marshal((MarshalByRefObject)instance, uri, interfaceType);
                logger.Info("Published " + type.FullName + " as " + uri);
            }
        }
    }
}
