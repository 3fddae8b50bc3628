/*
 * Runs inside the plugin application domain, where Loader creates it. Its constructor registers a
 * TCP remoting channel on port 2210, and that channel is unregistered when the domain unloads.
 * LoadPlugins loads every DLL in the plugin folder and passes each assembly to Marshall for three
 * plugin interfaces. StopPlugins stops the collected plugins before Loader unloads the domain, and
 * ReloadRequested carries reload requests back out to Loader.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Threading;
using NLog;
using PlayerPalPlugin;
using PlayerPalPlugin.Search;
using System.Collections;

namespace PlayerPalPluginSite
{
    public partial class RemoteLoader : MarshalByRefObject
    {
        static Logger logger = LogManager.GetLogger("RemoteLoader");
        int _Port;
        public override object InitializeLifetimeService()
        {
            //returning null here means the object will live indefinitely.
            return null;
        }

        private TcpChannel _Channel = null;

        private ArrayList _Libraries = new ArrayList();
        private ArrayList _LoadedPlugins = new ArrayList();



        public RemoteLoader()
        {
            try { Thread.CurrentThread.ApartmentState = ApartmentState.STA; } catch (ThreadStateException) { } // Mono refuses it on a running thread
            AppDomain.CurrentDomain.DomainUnload += new EventHandler(CurrentDomain_DomainUnload);
            _Port = 2210;
            BinaryServerFormatterSinkProvider binaryProvider = new BinaryServerFormatterSinkProvider();
            // Full filtering lets the binary formatter deserialize any type sent over this
            // channel, including delegates and object references.
            binaryProvider.TypeFilterLevel = System.Runtime.Serialization.Formatters.TypeFilterLevel.Full;
            Hashtable props = new Hashtable();
            props["port"] = _Port;
            // The channel accepts connections from the local machine only.
            props["rejectRemoteRequests"] = true;

            _Channel = new TcpChannel(props,null ,binaryProvider);
            ChannelServices.RegisterChannel(_Channel);
        }

        public void LoadPlugins(string pluginFolder, bool isReload)
        {
            ArrayList assemblies = new ArrayList();
            DirectoryInfo pluginDir = new DirectoryInfo(pluginFolder);
            // GetFiles throws DirectoryNotFoundException if the folder is missing. A DLL that
            // LoadFrom cannot load throws and stops the loop for all remaining files.
            foreach (FileInfo file in pluginDir.GetFiles("*.dll"))
            {
                string filePath = file.FullName;

                Assembly assembly = LoadAssembly(filePath);
                assemblies.Add(assembly);
                Marshall(assembly, typeof(IPlayer), isReload);
                Marshall(assembly, typeof(ILibrary), isReload);
            }
            // In this second pass, ISearchIndex types are handled only after every assembly has
            // gone through the IPlayer and ILibrary passes.
            foreach (Assembly assembly in assemblies)
            {
                Marshall(assembly, typeof(ISearchIndex), isReload);
            }
        }

        public Assembly LoadAssembly(string fullname)
        {
            return Assembly.LoadFrom(fullname);
        }

        EventHandler _ReloadRequested;

        void instance_ReloadRequested(object sender, EventArgs e)
        {
            // Subscribers receive a null sender and empty arguments rather than the originating
            // object.
            if (_ReloadRequested != null)
                _ReloadRequested(null, EventArgs.Empty);
        }

        public event EventHandler ReloadRequested
        {
            add
            {
                _ReloadRequested += value;
            }
            remove
            {
                _ReloadRequested -= value;
            }
        }

        private void CurrentDomain_DomainUnload(object sender, EventArgs e)
        {
            try
            {
                // Frees port 2210 so the RemoteLoader built in the next domain after a reload can
                // register it again; failures are only logged.
                ChannelServices.UnregisterChannel(_Channel);
            }
            catch (Exception exc)
            {
                logger.ErrorException("Error during remoting channel closure.", exc);
            }
        }

        public void StopPlugins()
        {
            // An exception from one plugin is logged and skipped so the rest still stop, and the
            // list is emptied afterwards.
            foreach (IPlugin plugin in _LoadedPlugins)
            {
                try
                {
                    plugin.Stop();
                }
                catch (Exception exc)
                {
                    logger.ErrorException("Error while calling IPlugin.Stop", exc);
                }
            }
            _LoadedPlugins.Clear();
        }

    }



}
