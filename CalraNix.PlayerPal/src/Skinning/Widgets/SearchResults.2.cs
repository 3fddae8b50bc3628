/*
 * A paginated list of Lucene hits that listens to its BasePage's search and reset events and shows
 * itself only for searches whose document type is listed in SearchTypesToShow. The current
 * SearchDefinition survives post-backs as an id in view state that keys a per-session cache
 * holding at most SearchCacheSize definitions, replaced in ring order.
 */
using System;
using System.Collections;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Lucene.Net.Index;
using Lucene.Net.Search;
using Lucene.Net.Analysis;
using Lucene.Net.Documents;
using PlayerPalPlugin.RemoteAccess;
using PlayerPalPlugin.Search;
using CalraNix.PlayerPal.Skinning.Data;
using System.Xml;


namespace CalraNix.PlayerPal.Skinning.Widgets
{
	public class SearchResults : PaginatedDataList
	{
		private string _SearchTypesToShow;
		private string[] _SearchTypesToShowArray;

		public SearchResults()
		{
		}

		public string SearchTypesToShow
		{
			get {	return _SearchTypesToShow;			}
			set
			{
				_SearchTypesToShow = value;
				// Split on commas only; the entries are lowercased when compared but the
				// definition's type is not.
				_SearchTypesToShowArray = value.Split(',');
			}
		}

		override protected void OnInit(EventArgs e)
		{
			// The page cast fails with an InvalidCastException unless the page derives from
			// BasePage.
			EnsureChildControls();
			base.OnInit (e);
			((BasePage)Page).SearchRequest += new BasePage.SearchHandler(bp_SearchRequest);
			((BasePage)Page).SearchReset += new EventHandler(bp_SearchReset);
		}

		private void bp_SearchRequest(object sender, SearchedArgs args)
		{
			EnsureChildControls();
			if (IsRelevantSearch(args.SearchDefinition))
			{
				this.Visible = true;
				this.SearchDefinition = args.SearchDefinition;
				DataSource = GetPagedDataProvider();
				// New results start with no row selected.
				this.InnerDataList.SelectedIndex = -1;
				this.DataBind();
			}
			else
			{
				// A search for another type hides this list and clears its definition and data.
				this.SearchDefinition = null;
				this.Visible = false;
				this.DataSource = null;
			}
		}
      
		public override IPagedDataProvider GetPagedDataProvider()
		{
			if (this.SearchDefinition == null)
				return null;

			Hits hits = null;
			if (SearchDefinition != null){
				hits = IndexSearcherSingleton.Instance.Search(SearchDefinition.Query, SearchDefinition.Sort);
			}
			else
			{
				hits = IndexSearcherSingleton.Instance.Search(SearchDefinition.Query);
			}
			return new HitsPagedDataProvider(hits);
		}

		private bool IsRelevantSearch(SearchDefinition definition)
		{
			foreach(string searchType in this._SearchTypesToShowArray)
			{
				// For SearchTypesToShow "Album,Track" an album search matches, since "Album"
				// lowercases to album.
				if (definition._DocTypeToFind == searchType.ToLower())
					return true;
			}
			return false;
		}

		int _SearchCacheSize = 25;
		public int SearchCacheSize
		{
			get {	return _SearchCacheSize;			}
			set	{ _SearchCacheSize = value;	}
		}
      
		SearchDefinition _SearchDefinition = null;
		public SearchDefinition SearchDefinition
		{
			get 
			{
				if (_SearchDefinition != null)
					return _SearchDefinition;

				// No id in view state means no search has been shown yet.
				if (ViewState["defid"] == null)
					return null;

				string definitionId = (string)ViewState["defid"];

				System.Collections.Hashtable hash = (Hashtable)HttpContext.Current.Session["cacheddefinitions"];

				SearchDefinition definition = (SearchDefinition)hash[definitionId];
				if (definition == null)
				{
					// The definition was evicted from the session cache by later searches, so the
					// page cannot show it again.
					throw new Exception("You can only go back " + this.SearchCacheSize + " searches.  As I have to cache them.");
				}
				return definition;
			}
			set 
			{ 
				_SearchDefinition = value;
				if (value == null && ViewState["defid"] != null)
				{
					ViewState.Remove("defid");
				}

				if (value == null)
					return;

				ViewState.Add("defid", value.UniqueId);

				HttpSessionState state = HttpContext.Current.Session;
				// The session keeps a ring of SearchCacheSize key slots, the next slot to
				// overwrite, and an id-to-definition table.
				int cacheIndex = (state["cacheindex"] != null) ?(int)state["cacheindex"] : 0;

				Array keys = (state["cacheddefinitionkeys"] == null) ? new string[SearchCacheSize] : (Array)state["cacheddefinitionkeys"];
				Hashtable definitions = (state["cacheddefinitions"] == null) ? new Hashtable() :  (Hashtable)state["cacheddefinitions"];
            
				// An id already cached neither moves the ring nor evicts anything.
				if (!definitions.ContainsKey(value.UniqueId))
				{
					// The slot's previous occupant is evicted so the table never holds more ids
					// than the ring has slots.
					string removeId = (string)keys.GetValue(cacheIndex);
					if (removeId != null && definitions.ContainsKey(removeId))
					{
						definitions.Remove(removeId);
					}
					keys.SetValue(value.UniqueId, cacheIndex);
					definitions.Add(value.UniqueId, value);

					// With a size of 25, slot 24 wraps to 0, so the 26th new search evicts the
					// 1st.
					int newIndex = cacheIndex < (SearchCacheSize - 1) ? cacheIndex + 1 : 0;
					state["cacheindex"] = newIndex;
					state["cacheddefinitions"] = definitions;
					state["cacheddefinitionkeys"] = keys;
				}

			}
		}

		private void bp_SearchReset(object sender, EventArgs e)
		{
			// Clears the definition and its view-state id, then rebinds, leaving no search to
			// show.
			this.SearchDefinition = null;
			this.InnerDataBind();
		}

	}
}
