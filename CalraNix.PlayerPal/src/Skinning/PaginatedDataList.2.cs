/*
 * Wraps an ASP.NET DataList and a Pager in one composite control that shows one page of items from
 * an IPagedDataProvider at a time. CreateChildControls builds the pager and the list, and OnInit
 * copies the templates and layout settings onto the list. Binding the list, through DataBind,
 * InnerDataBind or a page change on the pager, runs its DataBinding handler. That handler asks
 * GetPagedDataProvider for data, clamps the page and gives the list one page. The pager's
 * CurrentPage and PageCount are read and written there, so the pager holds the paging state. Each
 * template comes from its inline value or, when its path property is set, from a file loaded
 * through Skin.LoadTemplate.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.SessionState;

using CalraNix.PlayerPal.Skinning.Data;
using System.Diagnostics;

namespace CalraNix.PlayerPal.Skinning
{
	public partial class PaginatedDataList : CompositeControl {
		/// <summary>
		/// Every template path starts empty, which GetValidTemplate takes to mean the inline
		/// template is used.
		/// </summary>
		private string _NothingTemplatePath = string.Empty;

		private string _AlternatingItemTemplatePath = string.Empty;
		private string _ItemTemplatePath = string.Empty;
		private string _SelectedItemTemplatePath = string.Empty;
		private string _HeaderItemTemplatePath = string.Empty;
		private string _FooterItemTemplatePath = string.Empty;
		/// <summary>
		/// Page size passed to the provider's PageCount and GetPagedData, and used by
		/// PageIndexToRealIndex.
		/// </summary>
		private int _ItemsPerPage = 10;
        /// <summary>
        /// Total item count from the last bind, exposed as ItemCount; it is only updated when at
        /// least one page exists.
        /// </summary>
        public int _Count = 0;
		
		public event SelectedPageChangedEventHandler SelectedPageChanged;
		public event SelectedIndexChangdEventHandler SelectedIndexChanged;
		public delegate void SelectedPageChangedEventHandler(object sender, EventArgs e);
		public delegate void SelectedIndexChangdEventHandler(object sender, EventArgs e);
		
		private IPagedDataProvider _DataSource;
		
		private DataList _InnerDataList;
		public ITemplate _NothingTemplate;
		public ITemplate _ItemTemplate;
		public ITemplate _AlternatingItemTemplate;
		public ITemplate _HeaderTemplate;
		public ITemplate _SelectedItemTemplate;
		public ITemplate _FooterTemplate;
 
		private Pager _Pager1;

		/// <summary>
		/// Kept in ViewState so it survives postbacks; false until set. When true and the data
		/// holds exactly one item, DataBinding selects that item.
		/// </summary>
		public bool AutoSelectSingleItem {
			get {
				if ( ViewState["SelectSingleItem"] == null ) {
					return false;
				} else {
					return (bool)ViewState["SelectSingleItem"];
				}
			}
			set {
				ViewState["SelectSingleItem"] = value;
			}
		}

		/// <summary>
		/// EnsureChildControls must run first because the DataList and Pager used below are created
		/// there. The template getters are read at this point, so template paths must be set before
		/// Init to take effect.
		/// </summary>
		protected override void OnInit(EventArgs e) {

			EnsureChildControls();
			_InnerDataList.RepeatDirection = RepeatDirection.Horizontal;
			_InnerDataList.ItemTemplate = this.ItemTemplate;

			_InnerDataList.SelectedItemTemplate = this.SelectedItemTemplate;
			_InnerDataList.HeaderTemplate = this.HeaderTemplate;
			_InnerDataList.FooterTemplate = this.FooterTemplate;
			_InnerDataList.AlternatingItemTemplate = this.AlternatingItemTemplate;
			// An empty RepeatColumns means one column; any other value must parse as an integer or
			// int.Parse throws.
			_InnerDataList.RepeatColumns = (RepeatColumns == string.Empty ) ? 1 : int.Parse(RepeatColumns);
			_InnerDataList.RepeatLayout = System.Web.UI.WebControls.RepeatLayout.Table;
			_InnerDataList.ItemDataBound += new DataListItemEventHandler( _InnerDataList_ItemDataBound );


			// Only "flow", in any letter case, changes the layout; every other value keeps the
			// Table layout set above.
			if ( RepeatLayout != string.Empty ) {
				switch ( RepeatLayout.ToLower() ) {
					case ("flow"):
						_InnerDataList.RepeatLayout = System.Web.UI.WebControls.RepeatLayout.Flow;
						break;
				}
			}
			
			
			base.OnInit (e);
			// Page changes from the pager clear the selection and rebind the list in
			// _Pager1_CurrentPageChanged.
			_Pager1.CurrentPageChanged += new CurrentPageChangedEventHandler(this._Pager1_CurrentPageChanged);
		}

		public string RepeatLayout {
			get {
				if ( ViewState["RepeatLayou"] != null ) { 
					return (string)ViewState["RepeatLayou"];
				} else {
					return string.Empty;
				}
			}
			set {
				ViewState["RepeatLayou"] = value;
			}
		}
		
		/// <summary>
		/// Calls EnsureChildControls so the inner list exists even when read before Init.
		/// </summary>
		public DataListItem SelectedItem {
			get {
				EnsureChildControls();
				return _InnerDataList.SelectedItem;
			}
		}
		
		public event DataListCommandEventHandler ItemCommand;
		
		/// <summary>
		/// Clears any existing children, then adds the pager before the list so the pager renders
		/// above it. The list's events are wired here to forward commands and selection changes and
		/// to supply data when the list binds.
		/// </summary>
		protected override void CreateChildControls() {
			base.CreateChildControls ();
			Controls.Clear();
			this._Pager1 = new Pager();
			_Pager1.ID = "pgr1";
			this.Controls.Add(this._Pager1);
			
			
			_InnerDataList = new DataList();
			_InnerDataList.ID = "dl";
			_InnerDataList.EnableViewState = true;
			_InnerDataList.PreRender += new EventHandler(this._InnerDataList_PreRender);
			_InnerDataList.ItemCommand += new DataListCommandEventHandler(_InnerDataList_ItemCommand);
			_InnerDataList.SelectedIndexChanged += new EventHandler(_InnerDataList_SelectedIndexChanged);
			_InnerDataList.DataBinding += new EventHandler(_InnerDataList_DataBinding);
			_InnerDataList.ItemDataBound += new DataListItemEventHandler(_InnerDataList_ItemDataBound);

			this.Controls.Add(_InnerDataList);
		}

		public bool ShowPageDropDownList {
			get {
				EnsureChildControls();
				return _Pager1.ShowPageDropDownList;
			}
			set {
				EnsureChildControls();
				_Pager1.ShowPageDropDownList = value;
			}
		}

		/// <summary>
		/// When true and an item is selected, items are disabled as they bind and OnPreRender hides
		/// the pager.
		/// </summary>
		public bool HideOnSelectMode {
			get {
				if ( ViewState["HideOnSelectMode"] == null ) {
					return false;
				} else {
					return (bool)ViewState["HideOnSelectMode"];
				}
			}
			set {
				ViewState["HideOnSelectMode"] = value;
			}
		}
		
		/// <summary>
		/// Turns an index within the current page into an index across all items; pages are
		/// 1-based. With 10 items per page on page 3, index 4 gives (3-1)*10+4 = 24.
		/// </summary>
		public virtual int PageIndexToRealIndex(int pageIndex) {
			return ( _Pager1.CurrentPage -1 ) * ItemsPerPage + pageIndex;
		}
	
		/// <summary>
		/// The command goes to the hosting BasePage first, then to any ItemCommand subscribers. The
		/// page must derive from BasePage or the cast throws.
		/// </summary>
		private void _InnerDataList_ItemCommand(object source, DataListCommandEventArgs e)	{
			((BasePage)this.Page).DoCommand(source, e);
			if ( this.ItemCommand != null ) {
				this.ItemCommand(source,e);
			}
		}

		public override void DataBind() {
			base.DataBind();
		}
		
		public IPagedDataProvider DataSource {
			get {
				return _DataSource;
			}
			set {
				_DataSource = value;
			}
		}
		
		public DataList InnerDataList {
			get {
				return _InnerDataList;
			}
			set {
				_InnerDataList = value;
			}
		}
		
		/// <summary>
		/// An empty path returns the inline template; any other path loads the template from that
		/// file each time a template getter runs.
		/// </summary>
		private ITemplate GetValidTemplate (ITemplate template, string itemTemplatePath) {
			if ( itemTemplatePath == string.Empty ) {
				return template;
			} else {
				return Skin.LoadTemplate(itemTemplatePath, this.Page);
			}
		}

		public string ItemTemplatePath {
			get {
				return _ItemTemplatePath;
			}
			set {
				_ItemTemplatePath = value;
			}
		}
		
		public string NothingTemplatePath {
			get {
				return _NothingTemplatePath;
			}
			set {
				_NothingTemplatePath = value;
			}
		}


		[PersistenceMode(PersistenceMode.InnerProperty), TemplateContainer(typeof(DataListItem)) ]
		public virtual ITemplate NothingTemplate {
			get {
				return GetValidTemplate(_NothingTemplate, NothingTemplatePath);
			}
			set {
				_NothingTemplate = value;
			}
		}
		
		public string AlternatingItemTemplatePath {
			get {
				return _AlternatingItemTemplatePath;
			}
			set {
				_AlternatingItemTemplatePath = value;
			}
		}
		public string SelectedItemTemplatePath {
			get {
				return _SelectedItemTemplatePath;
			}
			set {
				_SelectedItemTemplatePath = value;
			}
		}
		public string HeaderItemTemplatePath {
			get {
				return _HeaderItemTemplatePath;
			}
			set {
				_HeaderItemTemplatePath = value;
			}
		}
		public string FooterItemTemplatePath {
			get {
				return _FooterItemTemplatePath;
			}
			set {
				_FooterItemTemplatePath = value;
			}
		}

		[ PersistenceMode(PersistenceMode.InnerProperty), TemplateContainer(typeof(DataListItem)) ]
		public virtual ITemplate ItemTemplate {
			get {
				return GetValidTemplate(_ItemTemplate, ItemTemplatePath);
			}
			set {
				_ItemTemplate = value;
			}
		}
		
		[ PersistenceMode(PersistenceMode.InnerProperty), TemplateContainer(typeof(DataListItem)) ]
		public virtual ITemplate AlternatingItemTemplate {
			get {
				return GetValidTemplate(_AlternatingItemTemplate, AlternatingItemTemplatePath);
			}
			set {
				_AlternatingItemTemplate = value;
			}
		}
		
		
		[ PersistenceMode(PersistenceMode.InnerProperty), TemplateContainer(typeof(DataListItem)) ] 
		public virtual ITemplate HeaderTemplate {
			get {
				return GetValidTemplate(_HeaderTemplate, HeaderItemTemplatePath);
			}
			set {
				_HeaderTemplate = value;
			}
		}
		
		[ PersistenceMode(PersistenceMode.InnerProperty), TemplateContainer(typeof(DataListItem)) ] 
		public virtual ITemplate SelectedItemTemplate {
			get {
				return GetValidTemplate(_SelectedItemTemplate, SelectedItemTemplatePath);
			}
			set {
				_SelectedItemTemplate = value;
			}
		}
		
		[ PersistenceMode(PersistenceMode.InnerProperty), TemplateContainer(typeof(DataListItem)) ]
		public virtual ITemplate FooterTemplate
		{
			get {
				return GetValidTemplate(_FooterTemplate, FooterItemTemplatePath);
			}
			set {
				_FooterTemplate = value;
			}
		}
		
		public string RepeatColumns {
			get {
				if ( ViewState["RepeatColumns"] != null ) { 
					return (string)ViewState["RepeatColumns"];
				} else {

					return string.Empty;
				}
			}
			set {
				ViewState["RepeatColumns"] = value;
			}
		}

		/// <summary>
		/// While an item is selected in hide mode, every item bound is disabled.
		/// </summary>
		private void _InnerDataList_ItemDataBound (Object sender, DataListItemEventArgs e) {
			if ( _InnerDataList.SelectedIndex != -1 && HideOnSelectMode ) {
				e.Item.Enabled = false;
			}

		}

		public int ItemsPerPage {
			get {
				return _ItemsPerPage;
			}
			set {
				_ItemsPerPage = value;
			}
		}
		
		public Pager Pager {
			get {
				return _Pager1;
			}
			set {
				_Pager1 = value;
			}
		}
		
		/// <summary>
		/// Reads and writes the inner list directly, so the child controls must already exist;
		/// unlike SelectedItem this does not call EnsureChildControls.
		/// </summary>
		public int SelectedIndex {
			set {
				_InnerDataList.SelectedIndex = value;
			}
			get {
				return _InnerDataList.SelectedIndex;
			}
		}
		
		public int ItemCount {
			set {
				this._Count = value;
			}
		
			get {
				return this._Count;
			}
		}

		/// <summary>
		/// The selection is cleared before rebinding so an index chosen on the old page does not
		/// select an item on the new one.
		/// </summary>
		private void _Pager1_CurrentPageChanged(object sender, EventArgs e) {
			_InnerDataList.SelectedIndex = -1;
			this.InnerDataBind();
			if ( this.SelectedPageChanged != null ) {			
				this.SelectedPageChanged(this, EventArgs.Empty);
			}					
		}

		private void _InnerDataList_SelectedIndexChanged(object sender, EventArgs e) {
			if ( this.SelectedIndexChanged != null ) {			
				this.SelectedIndexChanged(sender, e);
			}					
			
		}

		public void InnerDataBind() {
			_InnerDataList.DataBind();
		}

		/// <summary>
		/// Runs each request, so the pager reappears as soon as the selection is cleared or
		/// HideOnSelectMode is turned off.
		/// </summary>
		protected override void OnPreRender(EventArgs e) {
			base.OnPreRender(e);
			
			if ( _InnerDataList.SelectedIndex != -1 && HideOnSelectMode ) {
				this._Pager1.Visible = false;
			} else {
				this._Pager1.Visible = true;
			}
			
		}

		private void _InnerDataList_DataBinding (Object sender, EventArgs e) {
			Trace.WriteLine("Inner datalist for control id " + this.ID + " is data binding.");
			int pageCount = 0;
			int currentPage = 0;
			// With no pages the list binds to no items rather than keep its earlier data source.
			_InnerDataList.DataSource = new object[0];

			// A new provider is built on every bind, so the data follows the query settings
			// current at that moment.
			DataSource = GetPagedDataProvider();
			if ( DataSource != null ) {
				pageCount = DataSource.PageCount( ItemsPerPage );
				// The page is clamped to 1..pageCount; for example a request for page 7 with 4
				// pages shows page 4. With no pages, page and count both become 0.
				if ( pageCount > 0 ) {
					int currentPageRaw = _Pager1.CurrentPage;
					if ( currentPageRaw < 1 ) {
						currentPage = 1;
					} else {
						if ( currentPageRaw > pageCount ) {
							currentPage = pageCount;
						} else {
							currentPage = currentPageRaw;
						}
					}
					// The provider receives the clamped 1-based page number and the page size.
					PagedDataSource data = DataSource == null? null: DataSource.GetPagedData( currentPage, ItemsPerPage );
					_InnerDataList.DataSource = data;
                    
                    
					// VirtualCount is the total across all pages, not the number of items on this
					// page.
					_Count = data.VirtualCount;
					if ( data.VirtualCount == 1 && AutoSelectSingleItem ) {
						_InnerDataList.SelectedIndex = 0;
					}
				}
			}
			// Written even with no pages, so the pager is reset to 0 pages and page 0, and an
			// out-of-range page is replaced by the clamped one.
			_Pager1.PageCount = pageCount;
			_Pager1.CurrentPage = currentPage;
			Trace.WriteLine(this.GetType().ToString() + "Supplied inner datalist data for " + this.ID );
			Trace.WriteLine(this.GetType().ToString() + "_InnerDataList.Items.Count:" +  _InnerDataList.Items.Count);
	
		}


		/// <summary>
		/// When the list bound no items, the NothingTemplate is instantiated into this control
		/// after the pager and list, so it renders below them.
		/// </summary>
		private void _InnerDataList_PreRender(object sender, EventArgs e) {
			if ( _InnerDataList.Items.Count <= 0 && NothingTemplate != null ) {
				NothingTemplate.InstantiateIn(this);
			}
		}	
	
	}
}
