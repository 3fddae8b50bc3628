/*
 * Hosts the server from the system tray. Main reads the command-line switches into static fields
 * and installs a handler for unhandled UI-thread exceptions, then runs the hidden, minimised form.
 * Its Load handler rotates the log and closes at once if another copy is running. Otherwise it
 * sets up the tray icon and menu, starts the Cassini web server and then the controller, and opens
 * a browser on a first run. Closing stops both servers and removes the icon. The static controller
 * field is shared with the thread-exception handler, which stops it before aborting the UI thread.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Diagnostics;
using System.Net;
using System.Reflection;
using System.Security;
using System.Threading;
using System.Windows.Forms;

using Cassini;
using PlayerPalServerWinFormVersion;
using PlayerPalPluginSite;
using System.Configuration;
using Microsoft.Win32;
using System.IO;

using NLog;

namespace PlayerPalServerWinFormVersion
{
    public class Form1 : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Serves the site folder; it is created by StartPlayerPalWebServer during Load and stopped
        /// in Form1_Closing.
        /// </summary>
        private Cassini.Server server = null;

        private System.Windows.Forms.TabControl playerpalTabs;
        private System.Windows.Forms.TabPage albumArtTab;
        private System.Windows.Forms.Button addMissingArtButton;
        private System.Windows.Forms.Button deleteAlbumArt;
        private System.Windows.Forms.TabPage tabPage1;
        public string _UpdateFromiTunesMsg;

        private bool _RealClose = false;

        /// <summary>
        /// Set by StartPlayerPalController and kept static so the closing handler and the static
        /// thread-exception handler can both stop it.
        /// </summary>
        public static PlayerPalPluginSite.Controller controller;
        private System.Windows.Forms.ContextMenu contextMenu1;
        private MattGriffith.Windows.Forms.NotifyIcon trayIcon;
        private static Logger logger = LogManager.GetLogger("Form1");
        private static bool isClosing = false;
        private MiscUtil.Threading.ThreadController _ThreadController;
        private LogDeleter _LogDeleter;
        private PlayerPalMenu _PlayerPalMenu;
        /// <summary>
        /// Read on first use by SetTrayIconHoverText and then reused for every mouse-move refresh.
        /// </summary>
        private System.Version _Version = null;

        /// <summary>
        /// Both are set by Main from the command line before the form exists and are read in
        /// Form1_Load; _Path stays null when no webfolder argument is given.
        /// </summary>
        private static bool _FirstRun = false;
        private static string _Path;

        public Form1()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Form1));
            this.contextMenu1 = new System.Windows.Forms.ContextMenu();
            this.trayIcon = new MattGriffith.Windows.Forms.NotifyIcon(this.components);
            this.playerpalTabs = new System.Windows.Forms.TabControl();
            this.albumArtTab = new System.Windows.Forms.TabPage();
            this.deleteAlbumArt = new System.Windows.Forms.Button();
            this.addMissingArtButton = new System.Windows.Forms.Button();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.playerpalTabs.SuspendLayout();
            this.albumArtTab.SuspendLayout();
            this.SuspendLayout();
            // 
            // trayIcon
            // 
            this.trayIcon.ContextMenu = this.contextMenu1;
            this.trayIcon.Icon = ((System.Drawing.Icon)(resources.GetObject("trayIcon.Icon")));
            this.trayIcon.Text = "PlayerPal";
            // 
            // playerpalTabs
            // 
            this.playerpalTabs.Controls.Add(this.albumArtTab);
            this.playerpalTabs.Controls.Add(this.tabPage1);
            this.playerpalTabs.Location = new System.Drawing.Point(8, 8);
            this.playerpalTabs.Name = "playerpalTabs";
            this.playerpalTabs.SelectedIndex = 0;
            this.playerpalTabs.Size = new System.Drawing.Size(600, 296);
            this.playerpalTabs.TabIndex = 1;
            this.playerpalTabs.Visible = false;
            // 
            // albumArtTab
            // 
            this.albumArtTab.Controls.Add(this.deleteAlbumArt);
            this.albumArtTab.Controls.Add(this.addMissingArtButton);
            this.albumArtTab.Location = new System.Drawing.Point(4, 25);
            this.albumArtTab.Name = "albumArtTab";
            this.albumArtTab.Size = new System.Drawing.Size(592, 267);
            this.albumArtTab.TabIndex = 0;
            this.albumArtTab.Text = "Album Art";
            // 
            // deleteAlbumArt
            // 
            this.deleteAlbumArt.Location = new System.Drawing.Point(16, 112);
            this.deleteAlbumArt.Name = "deleteAlbumArt";
            this.deleteAlbumArt.Size = new System.Drawing.Size(176, 40);
            this.deleteAlbumArt.TabIndex = 2;
            this.deleteAlbumArt.Text = "Delete all art from player";
            this.deleteAlbumArt.Visible = false;
            // 
            // addMissingArtButton
            // 
            this.addMissingArtButton.Location = new System.Drawing.Point(0, 0);
            this.addMissingArtButton.Name = "addMissingArtButton";
            this.addMissingArtButton.TabIndex = 3;
            // 
            // tabPage1
            // 
            this.tabPage1.Location = new System.Drawing.Point(4, 25);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Size = new System.Drawing.Size(592, 267);
            this.tabPage1.TabIndex = 1;
            this.tabPage1.Text = "License manager";
            // 
            // Form1
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
            this.ClientSize = new System.Drawing.Size(624, 313);
            this.ControlBox = false;
            this.Controls.Add(this.playerpalTabs);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "Form1";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "PlayerPal";
            this.WindowState = System.Windows.Forms.FormWindowState.Minimized;
            this.Load += new System.EventHandler(this.Form1_Load);
            this.playerpalTabs.ResumeLayout(false);
            this.albumArtTab.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Windows Forms needs its UI thread in a single-threaded apartment.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // Arguments are matched case-insensitively, and a repeated one lets the last win. The
            // prefix webfolder= has ten characters, so WebFolder=D:\site gives D:\site from
            // Substring(10).
            foreach (string arg in args)
            {
                if (arg.ToLower() == "firstrun")
                {
                    _FirstRun = true;
                }
                if (arg.ToLower().StartsWith("webfolder="))
                {
                    _Path = arg.Substring(10);
                }
            }

            // Hooked before Application.Run so that exceptions reaching the UI message loop go to
            // Application_ThreadException instead of the default dialog.
            Application.ThreadException +=
                new System.Threading.ThreadExceptionEventHandler(Application_ThreadException);

            logger.Info("Starting main form of the PlayerPal windows server.");
            Application.Run(new Form1());
        }

        private void Form1_Load(object sender, EventArgs e)
        {
            _LogDeleter = new LogDeleter(new TimeSpan(0, 60, 0), 10); //Check logfile size once an hour.  delete if over 10MB
            _LogDeleter.DeleteLogIfReady(); //If restart PlayerpAl we want to do this at startup
            logger.Debug("Starting initialisation");

            // Closing does all the shutdown work, and the session handlers call Close, so logging
            // off takes the same path as Exit.
            this.Closing += new System.ComponentModel.CancelEventHandler(Form1_Closing);
            this.Closed += new EventHandler(Form1_Closed);
            SystemEvents.SessionEnded += new SessionEndedEventHandler(SystemEvents_SessionEnded);
            SystemEvents.SessionEnding += new SessionEndingEventHandler(SystemEvents_SessionEnding);

            // Checked before the tray icon and servers are set up, so a second copy shows only the
            // message and closes without touching ports or the tray.
            if (ThisApplication.MultipleInstancesRunning)
            {
                MessageBox.Show("PlayerPal is already running on this PC.  Only one copy can run at a time.  The PlayerPal icon (round and blue with the white play triangle) should already be displayed in your Windows system tray.",
                    "PlayerPal is already running on this PC", MessageBoxButtons.OK);
                    // Posted, so the close runs once Application.Run has shown the form.
                    this.BeginInvoke(new MethodInvoker(this.Close)); //Close this instance as it's already running.
                return;
            }

            trayIcon.Icon = this.Icon;
            trayIcon.ContextMenu = contextMenu1;
            trayIcon.DoubleClick += new System.EventHandler(this.notifyIcon_DoubleClick);
            trayIcon.MouseMove += new System.Windows.Forms.MouseEventHandler(trayIcon_MouseMove);
            trayIcon.Visible = true;
            SetTrayIconHoverText();

            trayIcon.MinimizeToTray(this.Handle);

            // The menu fills contextMenu1, which was just attached to the tray icon; this form
            // handles the menu's exit and launch events.
            _PlayerPalMenu = new PlayerPalMenu(contextMenu1);
            _PlayerPalMenu.ExitApplicationClicked += new PlayerPalMenu.MenuEventHandler(_PlayerPalMenu_ExitApplicationClicked);
            _PlayerPalMenu.LaunchPlayerPalClicked += new PlayerPalMenu.MenuEventHandler(_PlayerPalMenu_LaunchPlayerPalClicked);

            // The web server starts before the controller. A null _Path selects the default
            // website folder, and a path that does not exist throws here.
            StartPlayerPalWebServer(_Path);
            logger.Debug("Starting controller");
            StartPlayerPalController();
            logger.Debug("Controller started");

            //If this is the first time this computer's PlayerPal has been run, launch the web interface immediately
            if (_FirstRun)
            {
                trayIcon.ShowBalloon(MattGriffith.Interop.BalloonIconStyle.Info, 
                    "PlayerPal will now open a browser.  Follow the instructions shown to complete the installation.", 
                    "PlayerPal is running!");
                LaunchPlayerPalInBrowser();
            }
        }

        /// <summary>
        /// serverPortNumber is parsed only to name it in the error text; a missing or non-numeric
        /// setting throws from int.Parse before the controller is built. A socket error is reported
        /// as a port clash and any other error with its message. In both cases the form keeps
        /// running with a controller that did not start.
        /// </summary>
        private static void StartPlayerPalController()
        {
            int serverPortNumber = int.Parse(ConfigurationSettings.AppSettings.Get("serverPortNumber"));
            Form1.controller = new Controller();

            try
            {
                controller.Start();
            }
            catch (System.Net.Sockets.SocketException ex)
            {
                logger.ErrorException("Startup error.", ex);
                MessageBox.Show("An application (probably PlayerPal) is already using a required port (in this case port " + serverPortNumber.ToString() + ")." +
                    "\n\nShut the other application or change the port in the configuration file of this application.");
            }
            catch (Exception ex)
            {
                logger.ErrorException("Startup error.", ex);
                MessageBox.Show("An error occurred trying to start PlayerPal.  Try restarting, if it persists contact support@tunehelper.example: " +
                    ex.Message);
            }
        }

        /// <summary>
        /// Stops the web server, then the controller, then hides and disposes the tray icon, each
        /// in its own try so one failure does not skip the rest. The thread-exception handler is
        /// removed first, so an uncaught error during shutdown no longer brings up the error dialog
        /// and thread abort.
        /// </summary>
        void Form1_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            logger.Info("Main form for PlayerPal is closing");
            Application.ThreadException -= new System.Threading.ThreadExceptionEventHandler(Application_ThreadException);

            try
            {
                server.Stop();
            }
            catch (Exception ex)
            {
                logger.ErrorException("", ex);
            }

            try
            {
                controller.Stop();
            }
            catch (Exception ex)
            {
                logger.ErrorException("", ex);
            }

            try
            {
                this.trayIcon.Visible = false;
                this.trayIcon.Dispose();
            }
            catch (Exception ex)
            {
                logger.ErrorException("", ex);
            }
        }

        void Form1_Closed(object sender, EventArgs e)
        {
            logger.Info("Main form for PlayerPal is closed");
        }

        private void notifyIcon_DoubleClick(object sender, System.EventArgs e)
        {
            LaunchPlayerPalInBrowser();
        }

        /// <summary>
        /// Logging off or shutting down Windows closes the form through the same Closing handler as
        /// the Exit menu item.
        /// </summary>
        void SystemEvents_SessionEnding(object sender, SessionEndingEventArgs e)
        {
            logger.Debug("SystemEvent.SessionEnding");
            this.Close();
        }

        void SystemEvents_SessionEnded(object sender, SessionEndedEventArgs e)
        {
            logger.Debug("SystemEvent.SessionEnded");
            this.Close();
        }

        private static void LaunchPlayerPalInBrowser()
        {
            OpenUrl(GetPlayerPalUrl("localhost"));
        }

        /// <summary>
        /// Hands the URL to the operating system so the default browser opens it; the call returns
        /// without waiting for the browser.
        /// </summary>
        internal static void OpenUrl(string url)
        {
            // Mono's shell opens no URL, so there xdg-open, the desktop's own opener, does.
            if (Environment.OSVersion.Platform == PlatformID.Unix)
                System.Diagnostics.Process.Start("xdg-open", url);
            else
                System.Diagnostics.Process.Start(url);
        }

        /// <summary>
        /// Joins the scheme, the given host, the webServerPortNumber app setting and a trailing
        /// slash; the port text is used as stored, without parsing.
        /// </summary>
        private static string GetPlayerPalUrl(string ip)
        {
            string webServerPortNumber = ConfigurationSettings.AppSettings.Get("webServerPortNumber");
            return "http://" + ip + ":" + webServerPortNumber + "/";
        }

        /// <summary>
        /// Logs the innermost exception. The dialog then lists every exception in the chain,
        /// outermost first, each with its message, stack trace and source.
        /// </summary>
        static void Application_ThreadException(object sender, System.Threading.ThreadExceptionEventArgs e)
        {
            logger.ErrorException("Unhandled exception occured", e.Exception.GetBaseException());

            // Never set true, so the dialog and abort always run.
            if (!isClosing)
            {
                string msg = "An unexpected error has occurred.  Sorry.  When you click OK the PlayerPal Server will exit.\n\n" +
                    "Press Alt+PrintScreen to copy this error dialog so you can paste it into an email to support@tunehelper.example.  " +
                    "This will help us rectify this in a future release.\n\n" +
                    "The error details are as follows:";
                for (Exception cur = e.Exception; cur != null; cur = cur.InnerException)
                {
                    msg += "\n\n" + cur.Message + cur.StackTrace + cur.Source;
                }
                MessageBox.Show(msg, "An unexpected error has occured.", MessageBoxButtons.OK);

                //Stop the PlayerPal shizzle...
                try
                {
                    // A failure to stop the controller is swallowed so that the abort below still
                    // runs.
                    controller.Stop();
                }
                catch
                {
                }
                // Aborting the current UI thread unwinds it out of Application.Run.
                System.Threading.Thread.CurrentThread.Abort();
            }
        }

        /// <summary>
        /// Starts the web server for serving up the local website.
        /// </summary>
        /// <param name="path">The website files.  Specify null to use the files in the WebFolder.
        /// A path must be specified if you access the PlayerPal web site over the network to allow direct links
        /// to managed resources available in that directory. </param>
        public void StartPlayerPalWebServer(string path)
        {
            // A given path must already exist; only a null path falls back to the default below.
            if (path != null && !Directory.Exists(path))
            {
                throw new Exception("webfolder command line argument is not a valid directory on this machine.");
            }

            // For a base directory of X\bin\Debug\, GetDirectoryName drops the trailing separator
            // to give X\bin\Debug, GetParent gives X\bin, and the site is taken from
            // X\bin\website.
            if (path == null)
            {
                //Try uninstalled path.
                path = AppDomain.CurrentDomain.BaseDirectory;
                path = Path.GetDirectoryName(path);
                DirectoryInfo di = Directory.GetParent(path); //bin\debug
                path = Path.Combine(di.FullName, "website");
            }
            logger.Info("PlayerPal website path is " + path);

            // Uses the same webServerPortNumber setting as GetPlayerPalUrl, so the browser links
            // point at this server.
            int webServerPortNumber = int.Parse(ConfigurationSettings.AppSettings.Get("webServerPortNumber"));
            server = new Cassini.Server(webServerPortNumber, "/", path);
            server.Start();
        }

        /// <summary>
        /// The hover text is rebuilt on every mouse move over the icon, so the listed addresses
        /// follow network changes.
        /// </summary>
        private void trayIcon_MouseMove(object sender, MouseEventArgs e)
        {
            SetTrayIconHoverText();
        }

        private void SetTrayIconHoverText()
        {
            // Adds one URL line for each address of the host name; if the lookup fails the list
            // stays empty and the text shows only the version.
            string ipDetails = "";
            try
            {
                string hostname = System.Net.Dns.GetHostName();
                System.Net.IPAddress[] ips = System.Net.Dns.GetHostByName(hostname).AddressList;
                foreach (System.Net.IPAddress ip in ips)
                {
                    ipDetails += "\n" + GetPlayerPalUrl(ip.ToString());
                }
            }
            catch(Exception)
            {
            }

            if (_Version == null)
            {
                _Version = Assembly.GetExecutingAssembly().GetName().Version;
            }

            string text = "PlayerPal " + _Version.Major + "." + _Version.Minor + ipDetails;

            // Text of 127 characters or more is cut to 117 and given three dots, so a
            // 140-character text becomes 120 characters.
            if (text.Length >= 127)
            {
                text = text.Substring(0, 117);
                text += "...";
            }
            trayIcon.Text = text;
        }

        /// <summary>
        /// Reached only after the menu's own indexing check has allowed the exit.
        /// </summary>
        void _PlayerPalMenu_ExitApplicationClicked(object sender, EventArgs e)
        {
            this.Close();
        }
        
        void _PlayerPalMenu_LaunchPlayerPalClicked(object sender, System.EventArgs e)
        {
            LaunchPlayerPalInBrowser();
        }
    }
}
