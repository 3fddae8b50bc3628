/*
 * Wraps a DataList and a Pager into one control that shows data a page at a time. A subclass
 * supplies the data through GetPagedDataProvider; whenever the inner list binds, its DataBinding
 * handler fetches the provider, clamps the pager's page into range, binds that page and updates
 * the pager. Changing the page clears the selection and rebinds. Templates come either from skin
 * template paths or from inline markup, and list layout settings live in ViewState and are applied
 * to the inner list during Init.
 */
using System;
using System.Web.UI.WebControls;
using System.Web.UI;
using System.Web;

namespace CalraNix.PlayerPal.Skinning {
    public class PaginatedDataList : CompositeControl
    {
        #region pagination definition

        /// <summary>
        /// An empty path means the matching inline template is used instead of one loaded from the
        /// skin.
        /// </summary>
        private string _NothingTemplatePath = string.Empty;
        private string _AlternatingItemTemplatePath = string.Empty;
        private string _ItemTemplatePath = string.Empty;
        private string _SelectedItemTemplatePath = string.Empty;
        private string _HeaderItemTemplatePath = string.Empty;
        private string _FooterItemTemplatePath = string.Empty;

        public delegate void SelectedPageChangedEventHandler(object sender, EventArgs e);
        public delegate void SelectedIndexChangdEventHandler(object sender, EventArgs e);
        public event SelectedPageChangedEventHandler SelectedPageChanged;
        public event SelectedIndexChangdEventHandler SelectedIndexChanged;

        /// <value>The data source that should be bound to this control.</value>
        public virtual IPagedDataProvider GetPagedDataProvider() {
            return null;
        }

        /// <value>If set to true, the inner <see cref="DataList"></see> will auto select the
        /// item if the source data only contains one single item.</value>
        public bool AutoSelectSingleItem {
            // False until set, since a missing ViewState entry reads as false.
            get {
                return (this.ViewState["SelectSingleItem"] == null) ? false : (bool)this.ViewState["SelectSingleItem"];
            }
            set {
                this.ViewState["SelectSingleItem"] = value;
            }
        }

        /// <summary>
        /// Child controls are built first because the list and pager used below exist only after
        /// CreateChildControls. Templates are read through their getters here, so template paths
        /// and inline templates must be set before Init to take effect.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            EnsureChildControls();

            this._InnerDataList.RepeatDirection = RepeatDirection.Horizontal;
            this._InnerDataList.ItemTemplate = this.ItemTemplate;
            this._InnerDataList.SelectedItemTemplate = this.SelectedItemTemplate;
            this._InnerDataList.HeaderTemplate = this.HeaderTemplate;
            this._InnerDataList.FooterTemplate = this.FooterTemplate;
            this._InnerDataList.AlternatingItemTemplate = this.AlternatingItemTemplate;
            // Empty means one column; any other value goes to int.Parse, so a non-numeric string
            // throws FormatException.
            this._InnerDataList.RepeatColumns = (this.RepeatColumns == string.Empty) ? 1 : int.Parse(this.RepeatColumns);
            this._InnerDataList.RepeatLayout = System.Web.UI.WebControls.RepeatLayout.Table;
            this._InnerDataList.ItemDataBound += new DataListItemEventHandler(_InnerDataList_ItemDataBound);
            
            // Only "flow", in any case, switches to flow layout; every other value keeps the table
            // layout set above.
            if (this.RepeatLayout != string.Empty)
            {
                string s = this.RepeatLayout.ToLower();
                if (s == "flow")
                {
                    this._InnerDataList.RepeatLayout = System.Web.UI.WebControls.RepeatLayout.Flow;
                }
            }
            
            base.OnInit (e);
            this._Pager1.CurrentPageChanged += new CurrentPageChangedEventHandler(_Pager1_CurrentPageChanged);
        }

        /// <summary>
        /// Empty when unset, which leaves the table layout.
        /// </summary>
        public string RepeatLayout {
            get {
                if (this.ViewState["RepeatLayou"] != null) return (string)this.ViewState["RepeatLayou"];
                else return string.Empty;
            }
            set {
                this.ViewState["RepeatLayou"] = value;
            }
        }

        /// <value>Returns the currently selected item in the inner list.</value>
        public DataListItem SelectedItem
        {
            get {
                EnsureChildControls();
                return _InnerDataList.SelectedItem;
            }
        }

        /// <summary>
        /// The pager is added before the list, so it renders above it; both IDs are scoped by this
        /// naming container.
        /// </summary>
        protected override void CreateChildControls() {
            base.CreateChildControls();

            Controls.Clear();

            _Pager1 = new Pager();
            _Pager1.ID = "pgr1";
            Controls.Add(_Pager1);

            _InnerDataList = new DataList();
            _InnerDataList.ID = "dl";
            // Keeping view state lets the list rebuild its items and selection on postback without
            // rebinding, which item commands depend on.
            _InnerDataList.EnableViewState = true;
            _InnerDataList.PreRender += new EventHandler(_InnerDataList_PreRender);
            _InnerDataList.ItemCommand += new DataListCommandEventHandler(_InnerDataList_ItemCommand);
            _InnerDataList.SelectedIndexChanged += new EventHandler(_InnerDataList_SelectedIndexChanged);
            _InnerDataList.DataBinding += new EventHandler(_InnerDataList_DataBinding);
            _InnerDataList.ItemDataBound += new DataListItemEventHandler(_InnerDataList_ItemDataBound);
            Controls.Add(_InnerDataList);
        }

        /// <value>Allows to toggle the visibility of the page drop down list in the <see cref="Pager"></see> control.</value>
        public bool ShowPageDropDownList {
            get {
                EnsureChildControls();
                return this._Pager1.ShowPageDropDownList;
            }
            set {
                EnsureChildControls();
                this._Pager1.ShowPageDropDownList = value;
            }
        }

        /// <value>If set to true, the navigation control will be hidden
        /// when an item is selected in the list.</value>
        public bool HideOnSelectMode {
            get {
                return this.ViewState["HideOnSelectMode"] == null ? false : (bool)this.ViewState["HideOnSelectMode"];
            }
            set {
                this.ViewState["HideOnSelectMode"] = value;
            }
        }

        /// <summary>
        /// Maps an index within the current page to one in the whole result, with pages counted
        /// from 1: page 3, 10 per page, index 4 gives 24.
        /// </summary>
        public virtual int PageIndexToRealIndex(int pageIndex) {
            return ((this._Pager1.CurrentPage - 1) * this.ItemsPerPage) + pageIndex;
        }

        /// <summary>
        /// The page handles the command first, then subscribers to ItemCommand; the cast throws if
        /// the page is not a BasePage.
        /// </summary>
        private void _InnerDataList_ItemCommand(object source, DataListCommandEventArgs e) {
            ((BasePage)Page).DoCommand(source, e);
            if (ItemCommand != null) ItemCommand(source, e);
        }

        public override void DataBind()
        {
            base.DataBind ();
        }
		
        public event DataListCommandEventHandler ItemCommand;

        /// <summary>
        /// Holds the provider last fetched during binding.
        /// </summary>
        public IPagedDataProvider DataSource
        {
            get { return this._DataSource; }
            set { this._DataSource = value; }
        }

        public DataList InnerDataList {
            get { return this._InnerDataList; } 
            set { this._InnerDataList = value; }
        }

        /// <summary>
        /// Gets the valid template. Favors the given template over the given
        /// template path. Used primarily when template path is not known until the Skin
        /// XML file is loaded.
        /// </summary>
        /// <param name="template">The template.</param>
        /// <param name="itemTemplatePath">The item template path.</param>
        /// <returns></returns>
        private ITemplate GetValidTemplate(ITemplate template, string itemTemplatePath)
        {
            if (itemTemplatePath != string.Empty)
            {
                return Skin.LoadTemplate(itemTemplatePath, this.Page);
            }

            return template;
        }

        public string ItemTemplatePath
        {
            get { return _ItemTemplatePath; }
            set { _ItemTemplatePath = value; }
        }

        public string NothingTemplatePath
        {
            get { return _NothingTemplatePath; }
            set { _NothingTemplatePath = value; }
        }

        [
        PersistenceMode(PersistenceMode.InnerProperty)]
        [TemplateContainer(typeof(DataListItem))]
        public virtual ITemplate NothingTemplate
        {
            get { return GetValidTemplate(this._NothingTemplate, this.NothingTemplatePath); }
            set { this._NothingTemplate = value; }
        }

        public string AlternatingItemTemplatePath
        {
            get { return _AlternatingItemTemplatePath; }
            set { _AlternatingItemTemplatePath = value; }
        }

        public string SelectedItemTemplatePath
        {
            get { return _SelectedItemTemplatePath; }
            set { _SelectedItemTemplatePath = value; }
        }

        public string HeaderItemTemplatePath
        {
            get { return _HeaderItemTemplatePath; }
            set { _HeaderItemTemplatePath = value; }
        }

        public string FooterItemTemplatePath
        {
            get { return _FooterItemTemplatePath; }
            set { _FooterItemTemplatePath = value; }
        }
        
        /// <summary>
        /// Every template getter goes through GetValidTemplate, so reading one of these properties
        /// may load a template from the skin each time.
        /// </summary>
        [
        PersistenceMode(PersistenceMode.InnerProperty)]
        [TemplateContainer(typeof(DataListItem))]
        public virtual ITemplate ItemTemplate
        {
            get { return GetValidTemplate(this._ItemTemplate, this.ItemTemplatePath); }
            set { this._ItemTemplate = value; }
        }

        [
        TemplateContainer(typeof(DataListItem)), 
        PersistenceMode(PersistenceMode.InnerProperty)]
        public virtual ITemplate AlternatingItemTemplate
        {
            get { return GetValidTemplate(this._AlternatingItemTemplate, this.AlternatingItemTemplatePath); }
            set { this._AlternatingItemTemplate = value; }
        }

        [
            TemplateContainer(typeof(DataListItem)), 
            PersistenceMode(PersistenceMode.InnerProperty)]
        public virtual ITemplate HeaderTemplate
        {
            get { return GetValidTemplate(this._HeaderTemplate, this.HeaderItemTemplatePath); }
            set { this._HeaderTemplate = value; }
        }

        [
            TemplateContainer(typeof(DataListItem)), 
            PersistenceMode(PersistenceMode.InnerProperty)]
        public virtual ITemplate SelectedItemTemplate
        {
            get { return GetValidTemplate(this._SelectedItemTemplate, this.SelectedItemTemplatePath); }
            set { this._SelectedItemTemplate = value; }
        }
        
        [
            TemplateContainer(typeof(DataListItem)), 
            PersistenceMode(PersistenceMode.InnerProperty)]
        public virtual ITemplate FooterTemplate
        {
            get { return GetValidTemplate(this._FooterTemplate, this.FooterItemTemplatePath); }
            set { this._FooterTemplate = value; }
        }
        /// <summary>
        /// Defaults to 10 and is not kept in view state, so it must be set on every request, for
        /// example in markup.
        /// </summary>
        public int ItemsPerPage {
            get { return this._ItemsPerPage; }
            set { this._ItemsPerPage = value; }
        }
        public Pager Pager {
            get { return this._Pager1; }
            set { this._Pager1 = value; }
        }

        /// <summary>
        /// Reads the inner list directly, so child controls must already exist, as they do from
        /// Init on.
        /// </summary>
        public int SelectedIndex {
            get { return this._InnerDataList.SelectedIndex; }
            set { this._InnerDataList.SelectedIndex = value; }
        }

        /// <summary>
        /// Total item count across all pages, taken from VirtualCount at the last bind that found
        /// at least one page.
        /// </summary>
        public int ItemCount {
            get { return this._Count;} 
            set { this._Count = value; }
        }

        /// <summary>
        /// Clearing the selection first stops an index from the old page from selecting an item on
        /// the new one; rebinding then loads the page the pager now shows.
        /// </summary>
        private void _Pager1_CurrentPageChanged(object sender, EventArgs e) {
            this._InnerDataList.SelectedIndex = -1;
            this.InnerDataBind();
            if (SelectedPageChanged != null) SelectedPageChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Passes on the inner list as sender, unlike SelectedPageChanged, which sends this
        /// control.
        /// </summary>
        private void _InnerDataList_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (SelectedIndexChanged != null) SelectedIndexChanged(sender, e);
        }

        /// <summary>
        /// Binds only the inner list, whose DataBinding handler below does the actual fetching and
        /// pager update.
        /// </summary>
        public void InnerDataBind()
        {
            this._InnerDataList.DataBind();
        }

        /// <summary>
        /// The pager is hidden only while an item is selected and HideOnSelectMode is true;
        /// otherwise it is made visible again, undoing any earlier hide.
        /// </summary>
        protected override void OnPreRender(EventArgs e) {
           base.OnPreRender (e);
            if (this._InnerDataList.SelectedIndex != -1 && HideOnSelectMode) {
                this._Pager1.Visible = false;
            }
            else {
                this._Pager1.Visible = true;
            }
        }
        
        /// <summary>
        /// Runs on every bind of the inner list. Any value set through DataSource is replaced by
        /// the provider from GetPagedDataProvider.
        /// </summary>
        private void _InnerDataList_DataBinding(object sender, EventArgs e) {
            int pageCount = 0, currentPage = 0;
            // With no pages the list binds to no items, not to null: Mono's DataList can't rebuild
            // a list bound to null from view state on the next postback.
            this._InnerDataList.DataSource = new object[0];
            
            this.DataSource = this.GetPagedDataProvider();
            if (this.DataSource != null) {
                pageCount = this.DataSource.PageCount(this.ItemsPerPage);
                if (pageCount > 0) {
                    // Clamps the pager's page into 1..pageCount: with 5 pages, page 0 becomes 1
                    // and page 7 becomes 5.
                    int currentPageRelative = this._Pager1.CurrentPage;
                    if (currentPageRelative < 1) {
                        currentPage = 1;
                    }
                    else if (currentPageRelative > pageCount) {
                        currentPage = pageCount;
                    }
                    else {
                        currentPage = currentPageRelative;
                    }
                    PagedDataSource pds = this.DataSource == null ? null : this.DataSource.GetPagedData(currentPage, ItemsPerPage);
                    this._InnerDataList.DataSource = pds;
                    // ItemCount keeps its previous value when no pages were found, since this line
                    // runs only when pageCount > 0.
                    this._Count = pds.VirtualCount;
                    // With one item in total and AutoSelectSingleItem on, that lone item is
                    // selected.
                    if (pds.VirtualCount == 1 && this.AutoSelectSingleItem) {
                        this._InnerDataList.SelectedIndex = 0;
                    }
                }
            } 
            
            // Runs in every case: with no provider or no pages, the pager gets 0 pages and page 0.
            this._Pager1.PageCount = pageCount;
            this._Pager1.CurrentPage = currentPage;
        }

        /// <summary>
        /// Stored as a string and parsed in OnInit, so changes after Init do not reach the inner
        /// list.
        /// </summary>
        public string RepeatColumns {
            get {
                if (this.ViewState["RepeatColumns"] != null) return (string)this.ViewState["RepeatColumns"];
                else return string.Empty;
            }
            set {
                this.ViewState["RepeatColumns"] = value;
            }
        }

        private void _InnerDataList_ItemDataBound(object sender, DataListItemEventArgs e) {
        }

        /// <summary>
        /// When the bound list has no items, the nothing template is instantiated into this control
        /// itself, so its content renders after the pager and the list.
        /// </summary>
        private void _InnerDataList_PreRender(object sender, EventArgs e)
        {
            if (this._InnerDataList.Items.Count <= 0 && this.NothingTemplate != null)
            {
                this.NothingTemplate.InstantiateIn(this);
            }
        }
 
        #endregion

        #region Fields
        private IPagedDataProvider _DataSource;
        private DataList _InnerDataList;
        /// <summary>
        /// Inline templates set from markup; a non-empty matching path overrides each of them when
        /// read.
        /// </summary>
        public ITemplate _NothingTemplate;
        public ITemplate _ItemTemplate;
        public ITemplate _AlternatingItemTemplate;
        public ITemplate _HeaderTemplate;
        public ITemplate _SelectedItemTemplate;
        public ITemplate _FooterTemplate;

        private Pager _Pager1;
        public int _Count;
        private int _ItemsPerPage = 10;

        #endregion
    }
}
