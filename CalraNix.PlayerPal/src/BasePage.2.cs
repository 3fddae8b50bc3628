using System;
using System.Web;
using System.Resources;
using System.Text;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.IO;
using System.Reflection;

using PlayerPalPlugin;
using PlayerPalPlugin.RemoteAccess;
using PlayerPalPlugin.Search;
using Lucene.Net.Search;
using CalraNix.PlayerPal.Skinning;
using CalraNix.PlayerPal.Settings;
using CalraNix.PlayerPal.Filters;

namespace CalraNix.PlayerPal
{
	public class BasePage : System.Web.UI.Page
	{
		public const string RefreshTicketCounter = "RefreshTicketCounter";

		public const string VIEW_STATE_FIELD_NAME = "__PP_VIEWSTATE";

		#region Event handling code
		public delegate void SearchHandler(object sender, SearchedArgs args);
		public event SearchHandler SearchRequest;
		public event EventHandler SearchReset;

		public void SearchRequested(object source, SearchDefinition def)
		{
			SearchedArgs args = new SearchedArgs(def);
			// Raising the event with no subscribers does nothing.
			if (this.SearchRequest != null)
			{
				this.SearchRequest(source, args);
			}
		}

		/// <summary>
		///  If we're resetting from a search (i.e., often "clear playlist" will do a reset)
		/// </summary>
		public void ResetSearch()
		{
			if(SearchReset != null)
			{
				SearchReset(this, new EventArgs());
			}
		}

		#endregion
		#region Constructors
		 public BasePage()
		  {
			// Hooks PreRender so refresh tickets are recorded on every page that derives from this
			// one.
			this.PreRender += new EventHandler(BasePage_PreRender);
		  }
		#endregion
		#region OnLoad
		protected override void OnLoad(EventArgs e)
		{
			// Throws NoIndexException when the index has no documents, so every derived page needs
			// a non-empty index.
			base.OnLoad(e);

			// Make sure we have at least one track.
            int trackCount = IndexSearcherSingleton.Instance.GetIndexReader().NumDocs();
            if (trackCount <= 0)
		    {
                throw new NoIndexException("Unable to find any tracks in the PlayerPal music library.");
            }

		}
		#endregion

		#region OnInit
		protected override void OnInit(EventArgs e)
		{
			// With no skin chosen, redirects to the settings page before any settings are loaded.
			if (CookieSettings.NoSkinSelected)
			{
				Response.Redirect("_settings.aspx");
			}
			else
			{
				ISettings settings = new SettingsFactory().GetSettings(Context);
                // Items.Add throws if the key is already present, so this must run only once per
                // request.
                Context.Items.Add(ContextCacheKeys.SettingsKey, settings);
			}
            // Wraps the output stream so all rendered HTML passes through HeadTagBuilder.
            Response.Filter = new HeadTagBuilder(Response.Filter);
            base.OnInit(e);
		}
		#endregion
		
        #region DoMetaRedirect
		// see 'http://support.microsoft.com/support/kb/articles/Q176/5/38.ASP' for
		// an explanation of why we have to do this hack;
		public static void DoMetaRedirect(string url, HttpResponse response)
		{
			// The URL is inserted unescaped into the meta content attribute.
			string metaRedirect = "<html><head><meta http-equiv=\"refresh\" content=\"0;url=" + 
				url + "\"></head><body>Saving settings.  Please wait...</body></html>";
		response.Write(metaRedirect);
		// Response.End stops the request, so callers continue no further.
		response.End();
		}
		#endregion

        #region DoCommand methods
		public void DoCommand(object source, CommandEventArgs e)
		{
			// A blank command name does nothing; unknown names are ignored when the factory
			// returns null.
			if (e.CommandName.Trim().Length <= 0)
				return;

			ICommandContainer command = CommandFactory.GetCommand(e.CommandName);
			if (command != null)
			{
				command.Execute(new CommandContext(source,
					e,
					this,
					RemotePlayer.Instance,
					RemoteLibrary.Instance,
					IndexSearcherSingleton.Instance,
					this.Context));
			}
		}
		#endregion
		#region BasePage_PreRender
		private void BasePage_PreRender(object sender, EventArgs e)
		{
			// save the refresh state to the page
			TrackRefreshState();
			SaveRefreshState();
		}
		#endregion

		#region Render

        protected override void  Render(HtmlTextWriter writer)
		{
			// These comments are written before the page markup, so they come ahead of any
			// doctype.
			string buildText = "<!-- PlayerPal designed and written by CalraNix - www.playerpal.example -->\n";
			writer.Write(buildText);
            buildText = "<!-- (c) 2005 CalraNix. All Rights Reserved : Version " + 
			   Assembly.GetExecutingAssembly().GetName().Version.ToString() +
			   " -->";
			writer.Write(buildText);
			base.Render (writer);                                    
		}
		#endregion
		#region SaveRefreshState
		private void SaveRefreshState()
		{
			// record what the next refreshstate is
			int nextRefreshState = Convert.ToInt32( Session[RefreshTicketCounter] ) + 1;
			string sessionGUID = (string) Session["__REFRESHSESSIONGUID"];

			// save the updated refreshstate in a hidden tag for this page
			Page.RegisterHiddenField( "__CURRENTREFRESHTICKET", nextRefreshState.ToString() );
			// Throws if the session GUID is null, that is, if the application value was never set.
			Page.RegisterHiddenField( "__REFRESHSESSIONGUID", sessionGUID.ToString() );
		}
		#endregion
		#region isPageRefresh
        /// <summary>
        /// An easy way for the .ascx.cs code to understand if the 
        /// incoming Request is a refresh, rather than checking the session info.
        /// </summary>
        public bool IsPageRefresh 
        {
            get
            {
                HttpContext context = HttpContext.Current;
                // Defaults to false when no IsPageRefresh item is in the request context.
                object val = context.Items["IsPageRefresh"];
                if(val == null)
                {
                    return false;
                }
                return (bool)val;
            }
        }
		#endregion
		#region trackRefreshState
		public void TrackRefreshState()
		{
			// init the sessions tracker
			InitRefreshState();

			// this is really easy, just always increment the count so it can't be used in the future by some other page
			int nextRefreshState = Convert.ToInt32( Session[RefreshTicketCounter] ) + 1;
			Session[RefreshTicketCounter] = nextRefreshState;
		}

		// This will initialize the session state if it isn't there
		private void InitRefreshState()
		{
			// if its not there - initialize to 0
			if(Session[RefreshTicketCounter] == null)
			{
				// The application-wide GUID is copied into the session once, when the counter is
				// first created.
				Session["__REFRESHSESSIONGUID"] = Application["__REFRESHSESSIONGUID"];
				Session[RefreshTicketCounter] = 0; 
			}
		}

		#region loadPageFromPersistenceMedium Override
		/// <summary>
		/// Server-side mode must be the same on load and save, or the stored key and the inline
		/// state would not match.
		/// </summary>
		protected override object LoadPageStateFromPersistenceMedium()
		{
			if(ViewStateServerManager.GetViewStateSvrMgr().ServerSideEnabled)
			{
				return LoadViewState();
			}
			else
			{
				return( base.LoadPageStateFromPersistenceMedium());
			}
		}
		#endregion
		#region savePageStateToPersistenceMedium Override
		protected override void SavePageStateToPersistenceMedium(Object viewState)
		{
			if(ViewStateServerManager.GetViewStateSvrMgr().ServerSideEnabled)
			{
				SaveViewState(viewState);
			}
			else
			{
				base.SavePageStateToPersistenceMedium(viewState);
			}
		}
        #endregion
        #region loadViewState
        /// <summary>
		/// We're overriding this for SERVER_SIDE code to move ViewState from being stored in the html to a Cache item.
		/// </summary>
		/// <returns>Object</returns>
		private Object LoadViewState()
		{
			if(_formatter == null)
			{
				_formatter = new LosFormatter();
			}
			// First, ensure we can get a valid ViewState server key
			if(Request.Form[VIEW_STATE_FIELD_NAME] == null)
				return null;
				
			// Next, ensure it's VALID key - try to convert to long
			long ViewStateKey = 0L;
			try
			{
				ViewStateKey = Convert.ToInt64(Request.Form[VIEW_STATE_FIELD_NAME]);
			}
			catch
			{
				return null;
			}

			// Ok, now deserialize
			string pageState = ViewStateServerManager.GetViewStateSvrMgr().GetViewState(ViewStateKey);

			if (pageState == null)
				return null;

			return _formatter.Deserialize(pageState);
		} 
		#endregion
		#region saveViewState
		private void SaveViewState(Object viewState)
		{
			if(_formatter == null)
			{
				_formatter = new LosFormatter();
			}

			StringBuilder formBuilder = new StringBuilder();
			StringWriter stringWriter = new StringWriter(formBuilder);

			_formatter.Serialize(stringWriter, viewState);

			// finally save the view state and ref the key from the page
			Int64 Key = ViewStateServerManager.GetViewStateSvrMgr().SaveViewState(formBuilder.ToString());

			// emit a hidden field with the key in
			RegisterHiddenField(VIEW_STATE_FIELD_NAME , Key.ToString());
		}
		#endregion
		#endregion
		#region ViewName property
		/// <summary>
		/// Given a view parameter, we can return the view name.
		/// If the calling context doesn't provide a view, we
		/// will use our default view name.
		/// </summary>
		public string ViewName
		{
			get
			{
				string viewName = this.Request.QueryString.Get("view");
				// Falls back to DefaultView when the view name is empty or could point outside the
				// skin folder.
				if (viewName == null || viewName.Length <= 0 || !IsViewNameWithinSkin(viewName))
				{
					viewName = "DefaultView";
				}
				return viewName;
			}
		}
		#endregion
		#region Private member fields Functions
		private LosFormatter _formatter = null;

		// A view name is resolved relative to the skin folder and must not leave it.
		private static bool IsViewNameWithinSkin(string viewName)
		{
			return viewName.IndexOf("..") < 0
				&& viewName.IndexOf(':') < 0
				&& viewName.IndexOf('~') < 0
				&& viewName.IndexOf('\\') < 0
				&& !viewName.StartsWith("/");
		}
		#endregion
	}
}
