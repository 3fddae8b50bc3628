/*
 * A LibraryBrowser is a paged list whose items are the distinct values of one index field among
 * the documents of one media type, found with a Lucene TermQuery and a hit collector. A
 * LibraryBrowserGroup holds several browsers as direct children and fills a drop-down with their
 * display names and fields. It shows and binds only the browser chosen there. The choice is saved
 * with SetInterSessionSetting and restored on a later first load. A browser outside a group binds
 * itself on first load; inside a group, the group decides which browser binds.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.SessionState;

using CalraNix.PlayerPal.Skinning.Data;
using PlayerPalPlugin.RemoteAccess;
using PlayerPalPlugin.Search;
using Lucene.Net.Index;
using Lucene.Net.Search;

using Lucene.Net.Analysis.Standard;



namespace CalraNix.PlayerPal.Skinning.Widgets
{
	/// <summary>
	/// LibraryBrowser allows browsing of songs etc in the library, based on 
	/// aggregates of a given field.  For example, FieldToBrowseBy could be 
	/// albums, in which case display, play and add links are provided per
	/// album.
	/// </summary>
	[ ParseChildrenAttribute (true) ]
	public class LibraryBrowser : PaginatedDataList {
		private string _DisplayName;
		private string _MediaType = "album";

		public LibraryBrowser() : base () {}

		/// <summary>
		/// Only on first load, and only outside a group. On postbacks nothing is rebound here, and
		/// the list keeps what it restored from view state.
		/// </summary>
		protected override void OnLoad (EventArgs e) {
			base.OnLoad (e);

			if ( ! IsInLibraryBrowserGroup() && ! Page.IsPostBack ) {
				 this.DataBind();
			}
		}

		public bool _ForceRender = false;
		
		private bool IsInLibraryBrowserGroup() {
			LibraryBrowserGroup g = this.Parent as LibraryBrowserGroup;
			return ( g != null ) ;
		}
		
		/// <summary>
		/// Searches for every document whose type term equals MediaType and lets the collector
		/// gather the distinct values of the field named by FieldToBrowseBy, lowercased. The
		/// provider then pages over those values. The search runs again each time the list binds.
		/// </summary>
		public override IPagedDataProvider GetPagedDataProvider() { 
			PlayerPalPlugin.Search.UniqueDocumentValueHitCollector coll = 
				new PlayerPalPlugin.Search.UniqueDocumentValueHitCollector ( IndexSearcherSingleton.Instance, FieldToBrowseBy.ToLower() );
			
			TermQuery  typeQuery =  new TermQuery(new Term("type", MediaType));
			IndexSearcherSingleton.Instance.Search (typeQuery,coll);
				
			HitCollectorPagedDataProvider prov = new HitCollectorPagedDataProvider ( coll, "");		
			return prov;
		}

		public string MediaType {
			get {
				return _MediaType;
			}
			set {
				_MediaType = value;
			}
		}
		
		public string NameToDisplay {
			get {
				return _DisplayName;
			}
			set {
				_DisplayName = value;
			}
		}

		/// <summary>
		/// In a group, this is also the value of the browser's drop-down entry, and it is what the
		/// group saves as the user's choice.
		/// </summary>
		public string FieldToBrowseBy {
			get {
				if ( ViewState["FieldToBrowseBy"] != null ) { 
					return (string)ViewState["FieldToBrowseBy"];
				} else {
					return string.Empty;
				}
			}
			set {
				ViewState["FieldToBrowseBy"] = value;
			}
		}

		public string PlayCommand {
			get {
				if ( ViewState["PlayCommand"] != null ) { 
					return (string)ViewState["PlayCommand"];
				} else {
					return string.Empty;
				}
			}
			set {
				ViewState["PlayCommand"] = value;
			}
		}

		public string AddCommand {
			get {
				if ( ViewState["AddCommand"] != null ) { 
					return (string)ViewState["AddCommand"];
				} else {
					return string.Empty;
				}
			}
			set {
				ViewState["AddCommand"] = value;
			}
		}
	}

	/// <summary>
	/// With ParseChildren(false), browsers declared in markup become child controls, which
	/// GetLibraryBrowsers finds.
	/// </summary>
	[ ParseChildren(false) ]
	public class LibraryBrowserGroup : CompositeControl {
		private DropDownList _BrowseByList;
        private Literal _BrowseByText;
		private DropDownList _SortByList;
		private ArrayList _Browsers = new ArrayList();
      	/// <summary>
      	/// Options separated by colons, each holding a label and a sort clause separated by a
      	/// comma.
      	/// </summary>
      	private string _SortOptions = "Ascending,value ASC:Descending,value DESC";

		public LibraryBrowserGroup() {}

		/// <summary>
		/// On first load only, drop-down entries are added in the same order as the child browsers,
		/// so SelectedIndex lines up with the browser list. The saved choice for this drop-down's
		/// ClientID is restored, falling back to the current value, and the matching browser is
		/// bound.
		/// </summary>
		protected override void OnLoad(EventArgs e) {
			base.OnLoad (e);

			if ( ! Page.IsPostBack ) {	
				
				ArrayList list = GetLibraryBrowsers();
				 foreach ( LibraryBrowser browser in list ) {
					 _BrowseByList.Items.Add ( new ListItem ( browser.NameToDisplay , browser.FieldToBrowseBy ) );
				 }
                 _BrowseByList.SelectedValue = this.GetInterSessionSetting ( _BrowseByList.ClientID, _BrowseByList.SelectedValue );
                 ( (LibraryBrowser) list[_BrowseByList.SelectedIndex] ).DataBind();
               }
		}

		/// <summary>
		/// Collects the direct-child LibraryBrowsers once and caches them for later calls. It
		/// throws if none exist; browsers nested deeper are not found.
		/// </summary>
		private ArrayList GetLibraryBrowsers() {
			if ( _Browsers.Count > 0 ) {
				return _Browsers;
			}
			
			int i = 0;
			LibraryBrowser b;
			foreach ( Control c in this.Controls ) {
				b = c as LibraryBrowser;	
				if ( b != null  ) {
					_Browsers.Add(b);
					i++;
				}
			}

			if ( i <= 0 ) {
				throw new Exception ( "No " + typeof(LibraryBrowser).ToString() + " controls found inside control ID " + this.ID + ".  You must have at least direct child control of this type." );
			} 
			
			return _Browsers;
		}
		
		/// <summary>
		/// Each AddAt(0) inserts in front, so the final order is the text, then the browse-by list,
		/// then the hidden sort list, all before the browsers declared in markup.
		/// </summary>
		protected override void CreateChildControls() {
			base.CreateChildControls ();
			Controls.Clear();

			_SortByList = new DropDownList();
			_SortByList.ID = "sort";
			_SortByList.AutoPostBack = true;
			_SortByList.Visible = false;
			base.Controls.AddAt(0, this._SortByList );
			
			_BrowseByList = new DropDownList();
			_BrowseByList.ID = "browse_by";
			_BrowseByList.AutoPostBack = true;
			_BrowseByList.EnableViewState = true;
			_BrowseByList.SelectedIndexChanged += new EventHandler(_BrowseByList_SelectedIndexChanged);
			base.Controls.AddAt(0, this._BrowseByList );

			_BrowseByText = new Literal();
			_BrowseByText.ID = "text";
            _BrowseByText.Text = "Browse&nbsp;by&nbsp;";
			base.Controls.AddAt(0, this._BrowseByText );
		
		}
		
		/// <summary>
		/// Shows and binds only the browser at the selected index and hides the rest, then saves
		/// the chosen field so a later first load restores it.
		/// </summary>
		private void _BrowseByList_SelectedIndexChanged(object sender, EventArgs e) {
			ArrayList list = GetLibraryBrowsers();
			int x = ((DropDownList)sender).SelectedIndex;
			
			for ( int i = 0; i < list.Count; i++ ) {
				LibraryBrowser browser;
				browser = list[i] as LibraryBrowser;	
				browser.Visible = ( i == x ) ? true: false;

				if ( browser.Visible ) {
					browser.DataBind();
				}
			}
			this.SetInterSessionSetting(this._BrowseByList.ClientID, this._BrowseByList.SelectedValue );
		}

		public string SortOptions {
			get {
				return _SortOptions;
			}
			set {
				_SortOptions = value;
			}
		}
	
	}

}
