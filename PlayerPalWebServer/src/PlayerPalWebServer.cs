/*
 * Runs as a Windows service that hosts a Cassini web server over a "website" folder, found beside
 * the folder the program runs from. Main hands one instance to ServiceBase.Run. OnStart reads the
 * port from the app settings, builds the site path, logs it to the event log and starts the
 * server. OnStop stops and releases that server, so it relies on OnStart having created it.
 */
using System;
using System.Configuration;
using System.ServiceProcess;
using System.IO;

namespace PlayerPalWebServer
{
    public class PlayerPalWebServer : System.ServiceProcess.ServiceBase
    {
        /// <summary>
        /// Created in OnStart and set back to null in OnStop, so it is null whenever the service is
        /// stopped.
        /// </summary>
        private Cassini.Server server = null;

        private System.ComponentModel.Container components = null;
        
        public PlayerPalWebServer()
        {
            InitializeComponent();
        }

        static void Main()
        {
            ServiceBase[] ServicesToRun;
            ServicesToRun = new ServiceBase[]   {   
                                                    new PlayerPalWebServer()
                                                };
            ServiceBase.Run(ServicesToRun);
        }

        private void InitializeComponent()
        { 
            this.ServiceName = "PlayerPalWebServer";
        }

        protected override void  Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        protected override void  OnStart(string[] args)
        {
            // int.Parse throws if the setting is missing or not a number, so the service then
            // fails to start.
            int port = int.Parse(ConfigurationSettings.AppSettings.Get("webServerPortNumber"));
            string path = AppDomain.CurrentDomain.BaseDirectory;
            // This only trims the separator that BaseDirectory ends with under the Windows service
            // host (mono-service gives none). For example, C:\App\bin\ becomes C:\App\bin, and
            // its parent C:\App then gives C:\App\website beside the install folder.
            path = path.TrimEnd(Path.DirectorySeparatorChar);

            DirectoryInfo info = Directory.GetParent(path);

            path = Path.Combine(info.FullName, @"website");

            EventLog.WriteEntry("PlayerPal website path is " + path);

            this.server = new Cassini.Server(port, "/", path);

            server.Start();
        }

        protected override void  OnStop()
        {
            this.server.Stop();
            this.server = null;
        }
    }
}
