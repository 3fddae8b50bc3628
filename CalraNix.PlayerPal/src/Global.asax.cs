/*
 * Start-up seeds shared application state, then keeps a licence-changed flag in
 * Application["licChanged"] raised. A file watcher on the PlayerPal folder under common
 * application data and an hourly timer each set the flag to true under a lock on Application. Each
 * request sets the thread's UI culture from the browser's first listed language. Unhandled errors
 * render Sorry.aspx and are then cleared.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.IO ;

namespace CalraNix.PlayerPal
{
	public class Global : System.Web.HttpApplication
	{
		private System.IO.FileSystemWatcher fsw;
		private System.Timers.Timer _Timer ;


		public Global()
		{
			InitializeComponent();
		}
		

		protected void Application_Start(Object sender, EventArgs e)
		{
			// A fresh value is made on every application start.
			Application["__REFRESHSESSIONGUID"] = Guid.NewGuid().ToString();

			// The flag starts raised, just as it is after a watched file changes.
			SetLicenseChangedFlag(true);

			lock (Application)
			{
				System.Random random = new Random();
				Application["random"] = random;
			}


			String folderName = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\PlayerPal\";
			Directory.CreateDirectory(folderName);
			// The watcher is kept in application state as well as in the field, and the field is
			// read back from there.
			this.Application.Add("watcher", new FileSystemWatcher(folderName));
			this.fsw = (FileSystemWatcher)this.Application["watcher"];
			
			this.fsw.Changed += new FileSystemEventHandler(fsw_Changed);
			this.fsw.Created += new FileSystemEventHandler(fsw_Created);
			this.fsw.Deleted += new FileSystemEventHandler(fsw_Deleted);
			this.fsw.Renamed += new RenamedEventHandler(fsw_Renamed);

			this.fsw.EnableRaisingEvents = true;
			this.fsw.IncludeSubdirectories = false;


			// Flag the license for a re-check at least once an hour
			_Timer = new System.Timers.Timer(3600000) ;        // one hour

			_Timer.Elapsed += new System.Timers.ElapsedEventHandler(_Timer_Elapsed);
			_Timer.AutoReset = true ;                    // Automatically restart timer
			_Timer.Start() ;
		}
 
		protected void Session_Start(Object sender, EventArgs e)
		{
			// 43200 minutes is 30 days.
			Session.Timeout = 43200 ;	// minutes
		}


		protected void Application_BeginRequest(Object sender, EventArgs e)
		{
			//--- Localization ---
			System.Globalization.CultureInfo culture = null;
			if (Request.UserLanguages != null && Request.UserLanguages.GetLength(0) >= 1)
			{ 
				// The language may carry a quality (";q=0.8") or name a culture this machine
				// lacks; the latter falls back to en-gb, as a request without languages does.
				try
				{
					// Only the first entry is used, and any quality suffix is dropped, so
					// "fr-FR;q=0.9" becomes "fr-fr".
					culture = new System.Globalization.CultureInfo(Request.UserLanguages.GetValue(0).ToString().ToLower().Split(';')[0]); 
				}
				catch (ArgumentException)
				{
				}
			}
			if (culture == null)
			{ 
				culture = new System.Globalization.CultureInfo("en-gb"); 
			}

			// Only the UI culture changes; CurrentCulture, which formats numbers and dates, is
			// left as it was.
			System.Threading.Thread.CurrentThread.CurrentUICulture = culture;
		}

		protected void Application_EndRequest(Object sender, EventArgs e)
		{
		}

		protected void Application_AuthenticateRequest(Object sender, EventArgs e)
		{
		}

		protected void Application_Error(Object sender, EventArgs e)
		{

			// Sorry.aspx output goes into the failing response, and clearing the error afterwards
			// keeps ASP.NET's own error page from replacing it.
			Server.Execute ("Sorry.aspx") ;
  
			// Clear the exception
			Server.ClearError () ;
		}


		protected void Session_End(Object sender, EventArgs e)
		{
		}

		protected void Application_End(Object sender, EventArgs e)
		{
		}

		private void InitializeComponent()
		{
		}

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
		/// Every caller in this class passes true, and nothing here lowers the flag.
		/// </summary>
		private void SetLicenseChangedFlag (bool to)
		{
			lock(Application)
			{
				Application["licChanged"] = to;
			}
		}

		/// <summary>
		/// Timer and watcher events arrive on thread-pool threads, which is why the setter locks
		/// Application.
		/// </summary>
		private void _Timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
			SetLicenseChangedFlag(true);
		}

	}
}
