/*
 * The base class for skinned pages. On init it redirects to settings when no skin is chosen,
 * otherwise puts the user's settings in the request items, and wraps the output in a head-tag
 * filter. It also fails every load when the search index is empty. It relays search requests and
 * resets from widgets to subscribed result controls as events and runs named commands. It tracks a
 * per-session refresh ticket and can keep view state on the server, sending only a numeric key to
 * the browser.
 */
namespace CalraNix.PlayerPal
{
	using CalraNix.PlayerPal;
	using CalraNix.PlayerPal.Skinning.Widgets;
	using CalraNix.PlayerPal.Skinning;
	using PlayerPalPlugin;
	using PlayerPalPlugin.Logging;
	using PlayerPalPlugin.RemoteAccess;
	using System;
	using System.IO;
	using System.Reflection;
	using System.Text;
	using System.Web;
	using System.Web.SessionState;
	using System.Web.UI;
	using System.Web.UI.HtmlControls;
	using System.Web.UI.WebControls;
	using CalraNix.PlayerPal.Skinning.Data;

    public class BasePage : System.Web.UI.Page
    {
        public event SearchHandler SearchRequest;
        public event EventHandler SearchReset;

        /// <summary>
        /// Subscribers are called in the order they subscribed, and nothing happens when none are
        /// attached.
        /// </summary>
        public void SearchRequested(object source, PlayerPalPlugin.Search.SearchDefinition def)
        {
            SearchedArgs args = new SearchedArgs(def);
            if (SearchRequest!=null)
            {
                SearchRequest(source, args);
            }
        }

        public void ResetSearch()
        {
            if (SearchReset!=null)
            {
                SearchReset(this, new EventArgs());
            }
        }

        public void DoCommand(object source, CommandEventArgs e)
        {
            // A blank command name is ignored, as is a name the factory does not know.
            if (e.CommandName.Trim().Length <= 0)
            {
                return;
            }

            CalraNix.PlayerPal.Skinning.ICommandContainer container = CommandFactory.GetCommand(e.CommandName);            
            if (container != null)
            {
                // The command receives everything it may need: the source, the arguments, this
                // page, the player, the library, the searcher and the HTTP context.
                container.Execute(new CommandContext(source, e, this, RemotePlayer.Instance, RemoteLibrary.Instance, IndexSearcherSingleton.Instance, this.Context));
            }            
        }

        public BasePage()
        {
            PreRender +=new EventHandler(BasePage_PreRender);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            int numDocs = IndexSearcherSingleton.Instance.GetIndexReader().NumDocs();
            if (numDocs <= 0)
            {
                // Every BasePage fails to load when the index holds no documents, so pages cannot
                // be used until indexing has stored something.
                throw new NoIndexException("Unable to find any tracks in the PlayerPal music library.");
            }
        }

        protected override void OnInit(EventArgs e)
        {			
			if (CalraNix.PlayerPal.Settings.CookieSettings.NoSkinSelected)
			{
				// Redirect ends the response by default, so the settings load below runs only when
				// a skin has been chosen.
				Response.Redirect("_settings.aspx");
			}
			else
			{

				ISettings settings = new CalraNix.PlayerPal.Settings.SettingsFactory().GetSettings(this.Context);
				// Stored per request under a shared key, so controls can read the settings without
				// rebuilding them.
				this.Context.Items.Add(ContextCacheKeys.SettingsKey, settings);
			}
            // The filter wraps the current output stream, so it sees the final rendered HTML.
            Response.Filter = new Filters.HeadTagBuilder(Response.Filter);
            base.OnInit(e);
        }

        public static void DoMetaRedirect(string url, HttpResponse response)
        {
            // The zero-second meta refresh sends the browser to the url after the message has been
            // written; End stops further processing.
            string html = @"<html><head><meta http-equiv=""refresh"" content=""0;url="+url+@"""></head><body>Saving settings.  Please wait...</body></html>";
            response.Write(html);
            response.End();
        }

        private void BasePage_PreRender(object sender, EventArgs e)
        {
            // The ticket is tracked before it is saved, because tracking creates the session
            // counter that saving reads. On a new session, for example, the counter goes from none
            // to 0 to 1 and the hidden field carries 2.
            this.TrackRefreshState();
            this.SaveRefreshState();
        }

		protected override void Render(HtmlTextWriter writer)
		{
			// The comments are written before the page's own markup, ahead of any doctype.
			string header = "<!-- PlayerPal designed and written by CalraNix - www.music-player.example -->\n";
			writer.Write(header);
			header = "<!-- (c) 2005 CalraNix. All Rights Reserved : Version " + Assembly.GetExecutingAssembly().GetName().Version.ToString()  + " -->";
			writer.Write(header);
			base.Render(writer);
		}


        private void SaveRefreshState()
        {
            // Increment the refresh ticket.
            int refreshTicket = Convert.ToInt32(Session[RefreshTicketCounter]) + 1;

            // The session GUID is copied from application state when the session's counter is
            // first created.
            string refreshSessionGuid = (string)Session["__REFRESHSESSIONGUID"];

            // Save the refresh ticket and the session ID in the page.
            this.Page.ClientScript.RegisterHiddenField("__CURRENTREFRESHTICKET", refreshTicket.ToString ());
            this.Page.ClientScript.RegisterHiddenField("__REFRESHSESSIONGUID", refreshSessionGuid.ToString());
        }

        #region Page Refresh Status
        public bool IsPageRefresh
        {
            get
            {
                // The flag comes from request items set elsewhere; when it is absent, the request
                // counts as no refresh.
                object refresh = HttpContext.Current.Items["IsPageRefresh"];
                if (refresh == null)
                {
                    return false;
                }
                return (bool)refresh;
            }
        }

        public void TrackRefreshState()
        {
            InitRefreshState();
            
            // Increment the refresh ticket.
            int refreshTicket = Convert.ToInt32(Session[RefreshTicketCounter]) + 1;
            Session[RefreshTicketCounter] = refreshTicket;            
        }

        public const string RefreshTicketCounter = "RefreshTicketCounter";
        private void InitRefreshState()
        {
            // If the refresh ticket is not there, then this is a
            // new session.
            if (Session[RefreshTicketCounter] == null)
            {
                /* Get the session ID and save it in the session. Store the
                application-level counter in the session.*/
                Session["__REFRESHSESSIONGUID"] = Application["__REFRESHSESSIONGUID"];
                Session[RefreshTicketCounter] = 0;                
            }
        }

        #endregion    

        //ViewState methods
        public const string VIEW_STATE_FIELD_NAME = "__PP_VIEWSTATE";

        /// <summary>
        /// When server-side view state is enabled, the state comes from the server store keyed by
        /// the posted number instead of from the page.
        /// </summary>
        protected override object LoadPageStateFromPersistenceMedium()
        {
            if (ViewStateServerManager.GetViewStateSvrMgr().ServerSideEnabled)
            {
                return LoadViewState();
            }
            else
            {
                return base.LoadPageStateFromPersistenceMedium();               
            }
        }
        

        protected override void SavePageStateToPersistenceMedium(object viewState)
        {        
            if (ViewStateServerManager.GetViewStateSvrMgr().ServerSideEnabled)
            {
                SaveViewState(viewState);
            }
            else
            {
                base.SavePageStateToPersistenceMedium(viewState);
            }
        }

        LosFormatter _formatter;          

        private object LoadViewState()
        {
            if (_formatter == null)
            {
                _formatter = new LosFormatter();
            }
            // A missing field, such as on a first request, gives no state.
            if (Request.Form[VIEW_STATE_FIELD_NAME] == null)
            {
                return null;
            }
            else
            {
                long key=0;
                try
                {
                    key = Convert.ToInt64(Request.Form[VIEW_STATE_FIELD_NAME]);
                }
                catch
                {
                    //someone monkey about with the viewstate field, so we revert to default behaviour
                    return null;
                }
                // A key the store no longer holds also gives no state rather than an error.
                string pageState = (string)ViewStateServerManager.GetViewStateSvrMgr().GetViewState(key);
                if (pageState == null)
                {
                    return null;
                }
                else
                {
                    return _formatter.Deserialize(pageState);
                }
            }
        }


        private void SaveViewState(object viewState)
        {
            if (_formatter == null)
            {
                _formatter = new LosFormatter();
            }
            StringBuilder builder = new StringBuilder();
            StringWriter writer = new StringWriter(builder);
            // LosFormatter turns the state graph into a string. The store keeps that string and
            // returns the long key that is sent in the hidden field.
            _formatter.Serialize(writer, viewState);

            long key = ViewStateServerManager.GetViewStateSvrMgr().SaveViewState(builder.ToString());

            Page.ClientScript.RegisterHiddenField(VIEW_STATE_FIELD_NAME, key.ToString());
        }


        public string ViewName
        {
            get
            {
                string viewName = Request.QueryString.Get("view");
                if ((viewName == null) || (viewName.Length < 1))
                {
                    // When there is no view query value, or it is empty, the view is DefaultView.
                    viewName = "DefaultView";
                }
                return viewName;
            }
        }


        public delegate void SearchHandler(object sender, SearchedArgs args);
    }
}
