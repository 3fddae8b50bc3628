/*
 * Supplies the shared pieces that skinned pages and controls are built from. BaseControl gives
 * user controls access to the hosting BasePage and to the remote player and its current track, and
 * it routes command events to the page. CommandContext bundles what a command needs, and
 * CommandFactory finds the command class by name. Pager keeps its current page and page count in
 * view state, and MultiPager keeps several pagers on the same page. PlayerPalPlaylistManager and
 * Search run two-term Lucene queries over the track index, and the former feeds the resulting
 * source URLs into the player's playlist.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;


using PlayerPalPlugin;
using PlayerPalPlugin.RemoteAccess;
using CalraNix.PlayerPal;
using Lucene.Net.Index;
using System.Web;
using System.Web.SessionState;
using CalraNix.PlayerPal.Filters;
using Lucene.Net.Search;
using Lucene.Net.Analysis;

using Lucene.Net.Analysis.Standard;
using System.Reflection;

namespace CalraNix.PlayerPal.Skinning
{
    public class BaseControl : UserControl
    {
        public ISettings _Settings;

        /// <summary>
        /// Returns the response filter when it is a HeadTagBuilder and null otherwise, so callers
        /// must handle the case where no such filter is installed.
        /// </summary>
        public HeadTagBuilder HeadTagBuilder
        {
            get 
            {
                return Page.Response.Filter as HeadTagBuilder;
            }
        }

        /// <summary>
        /// Every command event from a skin control ends up in the hosting page's DoCommand; the
        /// page is reached by casting Page, so the control must sit on a BasePage.
        /// </summary>
        public virtual void DoCommand(object source, CommandEventArgs e)
        {
            PageBase.DoCommand(source, e);
        }

        /// <summary>
        /// Repeater and DataList command args derive from CommandEventArgs, so these overloads only
        /// upcast and reuse the one above, letting either control's ItemCommand be wired straight
        /// to DoCommand.
        /// </summary>
        public virtual void DoCommand(object source, RepeaterCommandEventArgs e)
        {
            DoCommand (source, (CommandEventArgs)e);
        }

        public virtual void DoCommand(object source, DataListCommandEventArgs e)
        {
            DoCommand (source, (CommandEventArgs)e);
        }


        BasePage _PageBase = null;

        public BasePage PageBase
        {
            get { return ((BasePage)Page); }
            set { _PageBase = value; }
        }


        public CurrentSong CurrentSong = new CurrentSong ();

        /// <summary>
        /// Building children in the constructor means they exist before the page lifecycle starts.
        /// </summary>
        public BaseControl ()
        {
            this.EnsureChildControls ();
        }



        /// <summary>
        /// Prefixing the control's UniqueID keeps keys distinct across instances; for example
        /// UniqueID "list$pager" and "Sort" give "list$pagerSort".
        /// </summary>
        public string GetViewStateKey(Control control, string viewState)
        {
            return control.UniqueID + viewState;
        }

        public bool IsControlRefresh
        {
            get
            {
                return (((BasePage)Page).IsPageRefresh);
            }
        }

        public ITrack CurrentTrack
        {
            get { return RemotePlayer.Instance.CurrentTrack; }
        }
        public IPlayer Player
        {
            get { return RemotePlayer.Instance; }

        }
        public string ApplicationRootUrl
        {
            get
            {
                return Request.Url.AbsoluteUri.Substring (0, Request.Url.AbsoluteUri.LastIndexOf ("/") + 1);
            }
        }

        /// <summary>
        /// Builds the client postback target by walking up from the control found by ID, prepending
        /// each control's ID and a "$" separator whenever its parent has a non-empty ID.
        /// </summary>
        public string GetControlPostBackJavascript(string controlId)
        {
            Control c = FindControl (controlId);
            string s = "";
            // Trace: a control "play" inside a container "list" whose own parent has no ID gives
            // "list$play", and the result is javascript:__doPostBack("list$play",""); a null ID
            // adds nothing.
            while (c != null)
            {
                s = c.ID + s;
                if (c.Parent != null)
                {
                    if (c.Parent.ID != null)
                    {
                        if (c.Parent.ID.Length > 0)
                        {
                            s = "$" + s;
                        }
                    }
                }

                c = c.Parent;
            }
            if (s.Length > 0)
            {
                s = "javascript:__doPostBack(\"" + s + "\",\"\")";
            }
            else
            {
                // An ID that FindControl cannot resolve leaves s empty, so the link becomes a
                // no-op "#".
                s = "#";
            }
            return s;
        }

        public int SearchCacheSize
        {
            get { return 25; }
        }

    }

    /// <summary>
    /// Carries everything a command needs in one object: the event source and arguments, the page,
    /// the player, the library, the search index and the HTTP context, all set by the constructor
    /// and replaceable through the setters.
    /// </summary>
    public class CommandContext
    {        
        object _Source;
        CommandEventArgs _Arguments;
        HttpContext _HttpContext;
        BasePage _BasePage;

        IPlayer _Player;
        ILibrary _Library;
        IndexSearcher _SearchIndex;

        public BasePage BasePage
        {
            get { return _BasePage; }
            set { _BasePage = value; }
        }

        public CommandContext(object source, CommandEventArgs arguments, BasePage page, IPlayer player, ILibrary library, IndexSearcher index, HttpContext httpContext)
        {
            this.Source = source;
            this.Arguments = arguments;
            this.HttpContext = httpContext;
            this.Player = player;
            this.Library = library;
            this.BasePage = page;
            this.SearchIndex = index;
        }

        public IPlayer Player
        {
            get { return _Player; }
            set { _Player = value; }
        }

        public ILibrary Library
        {
            get { return _Library; }
            set { _Library = value; }
        }

        public object Source
        {
            get { return _Source; }
            set { _Source = value; }
        }
        public CommandEventArgs Arguments
        {
            get { return _Arguments; }
            set { _Arguments = value; }
        }
        public HttpContext HttpContext
        {
            get { return _HttpContext; }
            set { _HttpContext = value; }
        }

        public IndexSearcher SearchIndex
        {
            get { return _SearchIndex; }
            set { _SearchIndex = value; }
        }
    }

    public class CommandFactory
    {
        public CommandFactory()
        {
        }

        /// <summary>
        /// Commands are found by naming convention, so "Play" resolves to
        /// CalraNix.PlayerPal.Skinning.Commands.PlayCommand. The name is case sensitive. A name
        /// without an assembly only searches the calling assembly and mscorlib. The type needs a
        /// public parameterless constructor and must implement ICommandContainer, or creation or
        /// the cast throws.
        /// </summary>
        public static ICommandContainer GetCommand(string commandName)
        {
            string key = "CalraNix.PlayerPal.Skinning.Commands." + commandName + "Command";
            Type t = Type.GetType (key);
            // No such type gives null, which the caller takes as a command it does not handle,
            // such as a DataList's own Select.
            if (t == null)
            {
                return null;
            }
            // A new instance is created on every call, so command objects carry no state from one
            // call to the next.
            return (ICommandContainer)Activator.CreateInstance (t);
        }

    }

    public class CurrentSong
    {
        public CurrentSong()
        {
        }

        /// <summary>
        /// True exactly when the remote player has a current track, read fresh on each access.
        /// </summary>
        public bool IsValid
        {
            get
            {
                if (RemotePlayer.Instance.CurrentTrack != null)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Reads the remote player on each access: duration 200 and position 150 give 50, plus 2,
        /// so 52. With no track or a duration that is not positive, it falls back to 30.
        /// </summary>
        public static int SecondsLeft
        {
            get
            {
                if (RemotePlayer.Instance.CurrentTrack != null && RemotePlayer.Instance.CurrentTrack.Duration > 0)
                {
                    int sl = (int)(RemotePlayer.Instance.CurrentTrack.Duration - RemotePlayer.Instance.Controls.CurrentPosition);
                    sl = sl + 2;
                    return sl;
                }
                return 30;
            }
        }

    }

    /// <summary>
    /// Presents several Pager controls as one: setters write to every pager and getters read the
    /// first, so the array must hold at least one pager.
    /// </summary>
    public class MultiPager : IPager
    {
        Pager[] pagers;

        public MultiPager(Pager[] pagers)
        {
            this.pagers = pagers;

            foreach (Pager p in pagers)
            {
                // Subscribing to each pager lets a change made in any one of them, by a click or a
                // dropdown choice, reach the others.
                p.PageCountChanged += new PageCountChangedEventHandler (pager_PageCountChanged);
                p.CurrentPageChanged += new CurrentPageChangedEventHandler (pager_CurrentPageChanged);
            }
        }

        public event CurrentPageChangedEventHandler CurrentPageChanged;
        public event PageCountChangedEventHandler PageCountChanged;

        public int CurrentPage
        {
            get
            {
                return pagers[0].CurrentPage;
            }
            set
            {
                foreach (Pager p in pagers)
                {
                    p.CurrentPage = value;
                }
            }
        }

        public int PageCount
        {
            get
            {
                return pagers[0].PageCount;
            }
            set
            {
                foreach (Pager p in pagers)
                {
                    p.PageCount = value;
                }
            }
        }

        private void pager_PageCountChanged(object sender, EventArgs e)
        {
            // Re-raised with the MultiPager as sender, so listeners need not know which pager
            // changed.
            if (PageCountChanged != null)
            {
                PageCountChanged (this, new EventArgs ());
            }
        }

        private void pager_CurrentPageChanged(object sender, EventArgs e)
        {
            // Copies the sender's page to all pagers; pagers already on that page raise nothing,
            // because Pager's setter fires only on a change.
            foreach (Pager p in pagers)
            {
                p.CurrentPage = ((Pager)sender).CurrentPage;
            }

            if (CurrentPageChanged != null)
            {
                CurrentPageChanged (this, new EventArgs ());
            }
        }
    }

    /// <summary>
    /// Renders "Page [dropdown] of N Previous - Next" and keeps the current page and page count in
    /// view state so they survive postbacks.
    /// </summary>
    public class Pager : CompositeControl, IPager
    {
        public event CurrentPageChangedEventHandler CurrentPageChanged;
        public event PageCountChangedEventHandler PageCountChanged;

        DropDownList _ddl;
        Panel _panel;
        LinkButton _previous;
        public LinkButton _next;
        Literal _l1;
        public Literal _CurrentPage;
        bool _ShowPageDropDownList = true;

        public Pager()
        {
            
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            // Gives PageCountChanged a handler from Init on; the PageCount setter raises the event
            // without checking for null.
            this.PageCountChanged += new PageCountChangedEventHandler(this.Pager_PageCountChanged);
        }

        protected override void CreateChildControls ()

        {
            base.CreateChildControls ();
            // Clearing after the base call makes each rebuild start from an empty collection.
            Controls.Clear ();

            Literal l0 = new Literal ();
            l0.Text = "Page&nbsp;";

            _l1 = new Literal ();

            _ddl = new DropDownList ();
            _ddl.ID = "_pages";
            _ddl.AutoPostBack = true;
            // AutoPostBack plus this handler makes picking a page in the list post back and set
            // CurrentPage.
            _ddl.SelectedIndexChanged += new EventHandler (this._ddl_SelectedIndexChanged);

            _CurrentPage = new Literal ();

            if (!ShowPageDropDownList)
            {
                _ddl.Visible = false;
            }

            _previous = new LinkButton ();
            _previous.ID = "_previous";
            _previous.Text = "Previous";
            _previous.Click += new EventHandler (this._previous_Click);
            _next = new LinkButton ();
            _next.ID = "_next";
            _next.Text = "Next";
            _next.Click += new EventHandler (this._next_Click);

            Literal l3 = new Literal ();
            l3.Text = "&nbsp;-&nbsp;";

            _panel = new Panel ();
            _panel.ID = "_panel";
            _panel.Controls.Add (l0);
            _panel.Controls.Add (_ddl);
            _panel.Controls.Add (_CurrentPage);
            _panel.Controls.Add (_l1);
            _panel.Controls.Add (_previous);
            _panel.Controls.Add (l3);
            _panel.Controls.Add (_next);
            this.Controls.Add (_panel);
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender (e);
            // The dropdown is refilled before each render from PageCount, so its items always
            // match the current count; PageCount 3 gives items "1", "2" and "3".
            _ddl.Items.Clear ();

            for (int i = 1; i <= PageCount; i++)
            {
                _ddl.Items.Add (new ListItem (i.ToString (), i.ToString ()));
            }

            // CurrentPage 0 means no page has been set yet, so the selection is left at the list's
            // default.
            if (CurrentPage > 0)
            {
                _ddl.SelectedValue = CurrentPage.ToString ();
            }

            // With the dropdown hidden, the selected page is printed as plain text instead.
            _CurrentPage.Text = ShowPageDropDownList ? "" : _ddl.SelectedValue;
            _l1.Text = " of " + PageCount.ToString() + " ";
            // A pager with one page or none is hidden entirely.
            _panel.Visible = PageCount > 1;
        }

        public int CurrentPage
        {
            get
            {
                this.EnsureChildControls ();

                System.Diagnostics.Trace.WriteLine ("Control " + this.ID + " GET current page view state is " + this.ViewState["_current_page_"] + " (viewstate count is " + this.ViewState.Keys.Count + ")");

                // 0 stands for "not set", both before the first assignment and when view state
                // holds nothing.
                return (ViewState["_current_page_"] == null ? 0 : int.Parse (ViewState["_current_page_"].ToString ()));
            }
            set
            {
                int oldvalue = CurrentPage;
                this.ViewState["_current_page_"] = value;

                System.Diagnostics.Trace.WriteLine ("Control " + this.ID + " SET current page view state is " + this.ViewState["_current_page_"] + " (viewstate count is " + this.ViewState.Keys.Count + ")");

                if (CurrentPageChanged != null)
                {
                    // No event fires when the value is unchanged or when it moves off the unset 0,
                    // so setting the initial page stays silent.
                    if (oldvalue != this.CurrentPage && oldvalue != 0)
                    {
                        CurrentPageChanged (this, new EventArgs ());
                    }
                }
            }
        }

        private void _previous_Click(Object sender, EventArgs e)
        {
            int currentpage = CurrentPage;
            currentpage--;
            // Wraps around: Previous from page 1 goes to the last page, so with 4 pages 1 becomes
            // 4.
            CurrentPage = (currentpage < 1 ? PageCount : currentpage);
        }

        private void _ddl_SelectedIndexChanged(Object sender, EventArgs e)
        {
            CurrentPage = int.Parse (_ddl.SelectedValue);
        }



        public int PageCount
        {
            get
            {
                if (this.ViewState["_last_page_"] == null)
                {
                    return 0;
                }
                else
                {
                    // The setter stores a boxed int, so the value is unboxed directly.
                    return (int)this.ViewState["_last_page_"];
                }
            }
            set
            {
                int oldvalue = PageCount;
                this.ViewState["_last_page_"] = value;

                if (value != oldvalue)
                    PageCountChanged (this, new EventArgs ());
            }
        }

        private void _next_Click(Object sender, EventArgs e)
        {
            int currentpage = CurrentPage;
            currentpage++;
            // Next past the last page wraps to 1, so with 4 pages 4 becomes 1.
            CurrentPage = (currentpage > PageCount ? 1 : currentpage);
        }

        private void Pager_PageCountChanged(Object sender, EventArgs e)
        {

        }

        public bool ShowPageDropDownList
        {
            get { return _ShowPageDropDownList; }
            set { _ShowPageDropDownList = value; }
        }

    }

    public class PlayerPalPlaylistManager
    {
        /// <summary>
        /// EmptyPlayerPalPlaylist synchronizes on this one static object, so only one thread at a
        /// time asks the library for the playlist.
        /// </summary>
        static string _LockPlaylist = "lockme";

        public PlayerPalPlaylistManager()
        {
        }

        public static void AddResults(string type, string searchField, string findInField, Sort sort, CommandContext context)
        {
            // Both clauses are added as required and not prohibited, so a hit needs the given
            // "type" term and the given term in searchField; TermQuery matches indexed terms
            // exactly, without analysing findInField.
            BooleanQuery bq = new BooleanQuery ();
            TermQuery tq = new TermQuery (new Term ("type", type)); // get a "type" tracks
            bq.Add (tq, true, false);

           tq = new TermQuery (new Term (searchField, findInField)); // get "title" tracks
            bq.Add (tq, true, false);

            // A null sort leaves Lucene's default relevance order.
            Hits results = null;
            if (sort != null)
            {
                results = context.SearchIndex.Search (bq, sort);
            }
            else
            {
                results = context.SearchIndex.Search (bq);
            }

            string[] urls = new string[results.Length ()];

            for (int i = 0; i < results.Length (); i++)
            {
                // Each hit contributes its stored "sourceurl" field, in result order.
                string url = results.Doc (i).GetField ("sourceurl").StringValue ();
                urls[i] = url;
            }


            System.Diagnostics.Trace.WriteLine ("AddResults result count=" + results.Length () + " from query " + bq.ToString () + " ");

            // Zero hits leave the playlist untouched and write only a trace line.
            if (urls.Length > 0)
            {
                context.Player.CurrentPlaylist.AddTracks (urls);
            }
            else
            {
                System.Diagnostics.Trace.WriteLine("No urls");
            }
        }

        public static void PlayResults(string type, string searchField, string findInField, Sort sort, CommandContext context)
        {
            // Playback stops before the playlist is swapped and restarts only after the new list
            // is filled, so Play starts on the search results.
            context.Player.Controls.Stop ();

            context.Player.CurrentPlaylist = EmptyPlayerPalPlaylist (context.Library);

            AddResults(type, searchField, findInField, sort, context);

            context.Player.Controls.Play ();
        }

        private static IPlaylist EmptyPlayerPalPlaylist(ILibrary library)
        {
            IPlaylist retVal =null;
            lock (_LockPlaylist)
            {
                // The lock covers only getting the playlist from the library, not the filling that
                // follows in AddResults.
                retVal = library.PlayerPalPlaylist(true, true);
            }
            return retVal;
        }
    }

    public class Search
    {
        public Search()
        {
        }

        /// <summary>
        /// Builds the same two-required-term query as AddResults, but runs it against the shared
        /// IndexSearcherSingleton in default order and returns the Hits for the caller to read.
        /// </summary>
        public static Hits DoKeyWordSearch(string docType, string searchFieldName, string keyword)
        {
            BooleanQuery bq = new BooleanQuery();
            TermQuery tq = new TermQuery(new Term("type", docType)); // get a "type" tracks
            bq.Add(tq, true, false);
            tq = new TermQuery(new Term(searchFieldName, keyword)); // get "title" tracks
            bq.Add(tq, true, false);

            return IndexSearcherSingleton.Instance.Search(bq);          
        }
    }
}
