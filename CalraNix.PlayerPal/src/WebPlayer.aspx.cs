/*
 * Handles application-wide events. At start it stores a new GUID and a shared Random in
 * application state and sets the licChanged flag. It then starts a FileSystemWatcher on the
 * PlayerPal folder under the common application data folder, and a timer that repeats every hour.
 * Any change, creation, deletion or rename in that folder, and every timer tick, sets licChanged
 * to true again. Every request gets an en-GB UI culture, and unhandled errors are answered by
 * running Sorry.aspx.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using CalraNix.Interfaces;

namespace CalraNix.PlayerPal
{
	/// <summary>
	/// Global web application class, flags that the licence
    /// needs checking again whenever the application data
    /// folder changes or an hour has passed
	/// </summary>
    public class Global : System.Web.HttpApplication
    {
#pragma warning disable 414
        /// <summary>
        /// Warning 414 (assigned but never used) is turned off for these fields; the watcher is
        /// also kept in Application["watcher"].
        /// </summary>
        private System.IO.FileSystemWatcher fsw;
        private System.Timers.Timer _Timer;

        public
            Global()
        {
            InitializeComponent();
        }

        protected void Application_Start(Object sender, EventArgs e)
        {
            // A new value is made on every application start, so it differs after each restart.
            Application["__REFRESHSESSIONGUID"] = Guid.NewGuid().ToString();
            // The flag is raised at start so the licence is checked on first use.
            SetLicenseChangedFlag(true);
            Monitor.Enter(Application);
            try
            {
                Random rand = new Random();
                Application["random"] = rand;
            }
            finally
            {
                Monitor.Exit(Application);
            }
            // The path is the common application data folder plus PlayerPal with a trailing
            // backslash; FileSystemWatcher throws ArgumentException if that folder does not exist.
            string runtimLocn = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + @"\PlayerPal\";
            // Keeping the watcher in application state holds a reference to it for the life of the
            // application.
            Application.Add("watcher", new System.IO.FileSystemWatcher(runtimLocn));
            fsw = (System.IO.FileSystemWatcher)Application["watcher"];
            fsw.Changed += new System.IO.FileSystemEventHandler(fsw_Changed);
            fsw.Created += new System.IO.FileSystemEventHandler(fsw_Created);
            fsw.Deleted += new System.IO.FileSystemEventHandler(fsw_Deleted);
            fsw.Renamed += new System.IO.RenamedEventHandler(fsw_Renamed);

            fsw.EnableRaisingEvents = true;
            // The default already excludes subfolders, so only changes directly in the PlayerPal
            // folder count.
            fsw.IncludeSubdirectories = false;

            // 60 * 60 * 1000 = 3,600,000 ms, which is one hour.
            _Timer = new System.Timers.Timer(60 *60 * 1000);
            _Timer.Elapsed+=new System.Timers.ElapsedEventHandler(_Timer_Elapsed);
            _Timer.AutoReset = true;

            _Timer.Start();
            
        }

        protected void Session_Start(Object sender, EventArgs e)
        {
            // Timeout is in minutes: 43200 minutes is 30 days.
            Session.Timeout = 43200;
        }

        protected void Application_BeginRequest(Object sender, EventArgs e)
        {
            try
            {
                // Any failure in this block is swallowed, leaving the thread's culture unchanged.
                System.Globalization.CultureInfo culture = new System.Globalization.CultureInfo("en-gb");

                if (culture != null)
                {
                    // Only the UI culture is set; CurrentCulture, which governs number and date
                    // formatting, is left as it is.
                    System.Threading.Thread.CurrentThread.CurrentUICulture = culture;
                }
            }
            catch
            {
            }

        }

        protected void Application_EndRequest(Object sender, EventArgs e)
        {
         
        }

        protected void Application_AuthenticateRequest(Object sender, EventArgs e)
        {
        }

        protected void Application_Error(Object sender, EventArgs e)
        {

            // Sorry.aspx runs inside the current response, and ClearError then keeps ASP.NET from
            // showing its own error page.
            Server.Execute("Sorry.aspx");

            Server.ClearError();
        }
        protected void Session_End(Object sender, EventArgs e)
        {
        }
        protected void Application_End(Object sender, EventArgs e)
        {

        }
        #region Web Form Designer generated code
        private void InitializeComponent()
        {

        }
        #endregion

        private void fsw_Changed(object sender, System.IO.FileSystemEventArgs e)
        {
            SetLicenseChangedFlag(true);
        }

        private void fsw_Created(object sender, System.IO.FileSystemEventArgs e)
        {
            SetLicenseChangedFlag(true);
        }

        private void fsw_Deleted(object sender, System.IO.FileSystemEventArgs e)
        {
            SetLicenseChangedFlag(true);
        }

        private void fsw_Renamed(object sender, System.IO.RenamedEventArgs e)
        {
            SetLicenseChangedFlag(true);
        }


        /// <summary>
        /// Watcher and timer events arrive on other threads, so each write to the flag holds the
        /// Monitor lock on the Application object.
        /// </summary>
        private void SetLicenseChangedFlag(bool to)
        {
            Monitor.Enter(Application);
            try
            {
                Application["licChanged"] = to;
            }
            finally
            {
                Monitor.Exit(Application);
            }
        }

        /// <summary>
        /// Each tick marks the licence for checking again, so a check is due at least once an hour.
        /// </summary>
        private void _Timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
           SetLicenseChangedFlag(true);
        }
	}
}
