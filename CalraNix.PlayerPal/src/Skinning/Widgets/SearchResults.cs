/*
 * Shows paged search hits for the document types it is configured for. On init it subscribes to
 * the host BasePage's search-request and search-reset events. When a request's type matches, it
 * stores the definition, runs it through the shared index searcher and binds the hits. The
 * definition itself lives in a per-session ring of recent searches, and view state holds only its
 * unique id. A postback from an older page can therefore recover the search that page showed, as
 * long as that search has not been pushed out of the ring.
 */
using System;
using System.Web;
using System.Collections;
using System.Web.UI;
using System.Web.UI.WebControls;
using PlayerPalPlugin;
using PlayerPalPlugin.Search;
using PlayerPalPlugin.RemoteAccess;
using PlayerPalPlugin.Data;
using Lucene.Net.Search;
using CalraNix.PlayerPal;
using CalraNix.PlayerPal.Skinning.Data;

namespace CalraNix.PlayerPal.Skinning.Widgets
{
	/// <summary>
	/// Summary description for SearchResults.
	/// </summary>
	public class SearchResults : PaginatedDataList
	{
		/// <summary>
		/// Comma-separated list of document types this control responds to; the setter keeps the
		/// split array in step.
		/// </summary>
		private string _SearchTypesToShow;
		/// <summary>
		/// The definition set during this request; when it is null, the getter falls back to the
		/// session cache.
		/// </summary>
		private SearchDefinition _SearchDefinition;
		private string[] _SearchTypesToShowArray;
		/// <summary>
		/// Length of the per-session ring of cached definitions, so at most this many earlier
		/// searches can be restored by going back.
		/// </summary>
		private int _SearchCacheSize = 25; //used to store the last X searches so people can use back button
		
		public SearchResults()
		{
            
		}		

        public string SearchTypesToShow
        {
            get
            {
                return _SearchTypesToShow;
            }
            set
            {
                _SearchTypesToShow = value;
                // The entries are not trimmed, so "album, track" stores " track" with a leading
                // space, and that entry never equals a plain type.
                _SearchTypesToShowArray = value.Split(',');
            }
        }

        /// <summary>
        /// Child controls are built before subscribing, so the handlers can use the inner list. The
        /// cast assumes the page derives from BasePage.
        /// </summary>
        protected override void OnInit(System.EventArgs e)
        {
            this.EnsureChildControls();
            base.OnInit(e);
            BasePage bp = Page as BasePage;
            bp.SearchRequest +=new BasePage.SearchHandler(bp_SearchRequest);
            bp.SearchReset+=new EventHandler(bp_SearchReset);
        }

        private void bp_SearchRequest(object sender, SearchedArgs args)
        {
            this.EnsureChildControls();
            // Every SearchResults on the page receives every request, and each one shows itself
            // only for the types it lists.
            if (IsRelevantSearch(args.SearchDefinition))
            {
                Visible = true;
                // This must be set before the data source, because GetPagedDataProvider reads
                // SearchDefinition to build its query.
                SearchDefinition = args.SearchDefinition;
                DataSource = GetPagedDataProvider();
                // Clears any row selected under the previous search so it does not carry over to
                // the new hits.
                InnerDataList.SelectedIndex = -1;
                DataBind();
            }
            else
            {
                // Clearing the definition also drops the id from view state, so a later postback
                // does not restore this search.
                SearchDefinition = null;
                Visible = false;
                this.DataSource = null;
            }
        }

        public override IPagedDataProvider GetPagedDataProvider()
        {
            if (SearchDefinition==null)
            {
                return null;
            }
            // Runs the stored query and sort against the shared searcher each time it is called;
            // the hits are not cached.
            Hits hits = IndexSearcherSingleton.Instance.Search(SearchDefinition.Query, SearchDefinition.Sort);

            return new HitsPagedDataProvider(hits);
        }

        private bool IsRelevantSearch(SearchDefinition definition)
        {
            foreach(string s in _SearchTypesToShowArray)
            {
                // Only the configured entries are lowercased, so the definition's type is compared
                // as it stands.
                if (definition._DocTypeToFind == s.ToLower())
                {
                    return true;
                }
            }
            return false;
        }

        public int SearchCacheSize
        {
            get
            {
                return _SearchCacheSize;
            }
            set
            {
                _SearchCacheSize = value;
            }
        }

        public SearchDefinition SearchDefinition
        {
            get
            {
                // A definition set earlier in this request wins. Otherwise the view-state id is
                // looked up in the session cache.
                if (_SearchDefinition!=null)
                {
                    return _SearchDefinition;
                }
                else
                {
                    if (ViewState["defid"]==null)
                    {
                        return null;
                    }
                    string uid = (string)ViewState["defid"];
                    Hashtable ht = (Hashtable)HttpContext.Current.Session["cacheddefinitions"];
                    SearchDefinition def = (SearchDefinition)ht[uid];
                    if (def==null)
                    {
                        // Reached when the id has been evicted from the ring, for example after
                        // more than SearchCacheSize newer searches in the same session.
                        throw new Exception("You can only go back " + SearchCacheSize + " searches.  As I have to cache them.");
                    }
                    return def;
                }
            }
            set
            {
                _SearchDefinition = value;
                System.Web.SessionState.HttpSessionState session = System.Web.HttpContext.Current.Session;
                if ((value==null) && (ViewState["defid"]!=null))
                {
                    ViewState.Remove("defid");
                }
                if (value!=null)
                {
                    ViewState.Add("defid", value.UniqueId);
					// The cache is three session entries: the next slot to write, the array of
					// keys in ring order, and the id-to-definition table.
					int i = session["cacheindex"] != null ? (int)session["cacheindex"] : 0;

					Array ary = (Array)(session["cacheddefinitionkeys"] == null 
						? new string[this.SearchCacheSize] : session["cacheddefinitionkeys"]);
					Hashtable ht = (Hashtable)(session["cacheddefinitions"] == null 
						? new Hashtable() : session["cacheddefinitions"]);
					
					// A definition already cached keeps its slot, so re-posting the same search
					// does not advance the ring.
					if (!ht.ContainsKey(value.UniqueId))
					{	
						// Evicts whichever definition held this slot before it is reused, so the
						// table never grows beyond the array length.
						string oldKey = (string)ary.GetValue(i);
						if (oldKey!=null && ht.ContainsKey(oldKey))
						{
							ht.Remove(oldKey);
						}
						ary.SetValue(value.UniqueId, i);
						ht.Add(value.UniqueId, value);

						// Wraps the write position. With a size of 25, slot 24 is followed by slot
						// 0, so the 26th search evicts the first.
						int idx = i < this.SearchCacheSize - 1 ? i+1 : 0;
						session["cacheindex"] = idx;
						// The session entries are written back, so a session without a cache
						// starts with new ones.
						session["cacheddefinitions"] = ht;
						session["cacheddefinitionkeys"] = ary;
					}
					

                }                
            }
        }

        private void bp_SearchReset(object sender, EventArgs e)
        {
            // With the definition cleared, GetPagedDataProvider returns null before the rebind.
            SearchDefinition = null;
            InnerDataBind();
        }
    }
}
