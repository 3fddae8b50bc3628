/*
 * Hosts the plugins in a separate shadow-copying application domain and reloads them on request.
 * LoadPlugins builds that domain on first use, with a RemoteLoader inside it. That loader's
 * ReloadRequested event reaches this class through RemoteObjectEventHelper and sets _Reload. A 500
 * ms timer, running from construction, polls that flag and calls Reload, which unloads the domain,
 * waits two seconds and loads into a fresh one.
 */
using System;
using System.Timers;
using NLog;
using System.Threading;

namespace PlayerPalPluginSite
{
    public class Loader
    {
        static Logger logger = LogManager.GetLogger("Loader");
        AppDomain _pluginAppDomain;
        RemoteLoader remoteLoader;
        public string _PluginFolder;
        RemoteObjectEventHelper _RemoteObjectEventHelper;
        public Boolean _Reload = false;
        public System.Timers.Timer _UnloadTimer;
        public bool _IsReload = false;

        public Loader(string pluginSubFolder)
        {
            _UnloadTimer = new System.Timers.Timer(500);
            _UnloadTimer.AutoReset = true;
            _UnloadTimer.Enabled = true;
            _UnloadTimer.Elapsed += _UnloadTimer_Elapsed;
            _PluginFolder = AppDomain.CurrentDomain.BaseDirectory + pluginSubFolder;
        }

        private void InitAppDomain(string pluginFolder)
        {
            AppDomainSetup ads = new AppDomainSetup();
            ads.ApplicationBase = AppDomain.CurrentDomain.BaseDirectory;
            ads.PrivateBinPath = _PluginFolder;
            ads.ApplicationName = "PlayerPal";
            // Shadow copying loads copies of the plugin DLLs, so the files in pluginFolder stay
            // unlocked and can be replaced before a reload.
            ads.ShadowCopyFiles = "true";
            ads.ShadowCopyDirectories = pluginFolder;

            _pluginAppDomain = AppDomain.CreateDomain("Plugins", null, ads);


            // Runs the RemoteLoader constructor inside the new domain and returns a proxy to it.
            remoteLoader = ((RemoteLoader)_pluginAppDomain.CreateInstanceAndUnwrap("PlayerPalPluginSite", "PlayerPalPluginSite.RemoteLoader"));
            _RemoteObjectEventHelper = new RemoteObjectEventHelper(remoteLoader);
            _RemoteObjectEventHelper.RemoteObjectEvent += new EventHandler(_RemoteObjectEventHelper_RemoteObjectEvent);
        }

        public void Unload()
        {
            // Plugins are stopped while their domain still exists. Nulling the field afterwards
            // makes the next LoadPlugins build a new domain.
            if (_pluginAppDomain != null)
            {
                if (remoteLoader != null)
                {
                    remoteLoader.StopPlugins();
                }

                lock (_pluginAppDomain)
                {

                    logger.Info("Starting app domain unload");
                    AppDomain.Unload(_pluginAppDomain);
                    _pluginAppDomain = null;
                    logger.Info("Finished app domain unload");

                }

            }
        }

        public void LoadPlugins()
        {
            if (_pluginAppDomain == null)
            {
                InitAppDomain(_PluginFolder);
            }

            remoteLoader.LoadPlugins(_PluginFolder, _IsReload);
            // The flag is false on the first load only; every later load, such as one after
            // Reload, passes true.
            _IsReload = true;
        }

        private void _RemoteObjectEventHelper_RemoteObjectEvent(object sender, EventArgs e)
        {
            _Reload = true;
        }

        private void _UnloadTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (_Reload)
            {
                // The timer is disabled while Reload runs, because its two-second wait is longer
                // than the 500 ms interval.
                _UnloadTimer.Enabled = false;
                _Reload = false;
                this.Reload();
                _UnloadTimer.Enabled = true;
            }
        }

        public void Reload()
        {
            this.Unload();
            Thread.Sleep(2000);
            this.LoadPlugins();
        }
    }
}
