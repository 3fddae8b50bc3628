/*
 * Two-step browse widget: a drop-down picks an index field, and a list box or drop-down below it
 * shows each distinct value of that field among album documents, with its count. Choosing a value,
 * or pressing Go when the button is shown, builds a BooleanQuery that requires type album and,
 * unless "_ALL_ITEMS_" is chosen, an exact term on the selected field. The query is sorted by that
 * field and sent through BasePage.SearchRequested. When another control searches with a keyword
 * whose field is offered here, the widget moves its own selections to match. Child controls are
 * built from BrowseOptions, Mode, LineBreakControls and ShowGoButton, so these must be set before
 * CreateChildControls runs.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using Lucene.Net;
using Lucene.Net.Analysis;
using Lucene.Net.Documents;
using Lucene.Net.Index;
using Lucene.Net.QueryParsers;
using Lucene.Net.Search;
using Lucene.Net.Store;

using HandyObjects.Query;
using HandyObjects.Utils;

using PlayerPalPlugin.Search;
using PlayerPalPlugin.RemoteAccess;

namespace CalraNix.PlayerPal.Skinning.Widgets
{
    public class Browser : CompositeControl
    {
        public string BrowseAllText
        {
            get
            {
                if (ViewState["BrowseAllText"] != null)
                    return (string)ViewState["BrowseAllText"];

                return string.Empty;
            }
            set
            {
                ViewState["BrowseAllText"] = value;
            }
        }

        public string BrowseOptions
        {
            get
            {
                if (ViewState["BrowseOptions"] != null)
                    return (string)ViewState["BrowseOptions"];

                return string.Empty;
            }
            set
            {
                ViewState["BrowseOptions"] = value;
            }
        }

        public DropDownList _BrowseField = null;

        /// <summary>
        /// Zero means list texts are never shortened; a positive value makes longer texts get
        /// trimmed through StringUtils.Trim with "..".
        /// </summary>
        public int MaxTextLength
        {
            get
            {
                return _MaxTextLength;
            }
            set
            {
                _MaxTextLength = value;
            }
        }
        public int _MaxTextLength = 0;

        private ListControl _ValueList = null;
        /// <summary>
        /// LineBreakControls and ShowGoButton are held in plain fields, not view state, so they
        /// must be set on every request, for instance from markup.
        /// </summary>
        private bool _LineBreakControls = false;
        public bool _ShowGoButton = false;
        public Button _GoButton = null;


        public Browser()
        {
        }

        /// <summary>
        /// The page's search event is hooked once per request, during init, before any load-time
        /// search is sent.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            this.BasePage.SearchRequest += new BasePage.SearchHandler(BasePage_SearchRequest);
        }

        /// <summary>
        /// Values and the first search are produced only on the first request. After that, the list
        /// items come back from view state, and the change and click handlers drive the searches.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            EnsureChildControls();
            base.OnLoad(e);
            if (!Page.IsPostBack)
            {
                DataBindValues();
                DoSearch();
            }
        }

        private void _ValueList_SelectedIndexChanged(object sender, EventArgs e)
        {
            DoSearch();
        }

        private void DataBindValues()
        {
            // The collector gathers each distinct value of the selected browse field, and its hit
            // count, from the album-only search below.
            UniqueDocumentValueHitCollector c = new UniqueDocumentValueHitCollector(IndexSearcherSingleton.Instance, _BrowseField.SelectedValue, 10);


            TermQuery typequery = new TermQuery(new Term("type", "album"));
            IndexSearcherSingleton.Instance.Search(typequery, c);

            DataView dvUniqueValues = new DataView(c.UniqueValues);
            dvUniqueValues.Sort = "value ASC";

            ListItemCollection lic = _ValueList.Items;
            lic.Clear();
            foreach (DataRowView drv in dvUniqueValues)
            {

                // for each row
                string uniqueValue = (string)drv["value"];
                string uniqueValueCount = drv["count"].ToString();

                // The shown text may be shortened and carries the count, but the item's Value
                // keeps the full value, so searches use the untrimmed term. Example: a value with
                // a count of 3 is shown as its text followed by " (3)".
                string listItemValue = uniqueValue;
                if (MaxTextLength != 0 && listItemValue.Length > MaxTextLength)
                    listItemValue = StringUtils.Trim(listItemValue, MaxTextLength, "..");

                listItemValue = listItemValue + " (" + uniqueValueCount + ")";

                lic.Add(new ListItem(listItemValue, uniqueValue));
            }

            // The All entry counts distinct values, not albums: three values give "All (3)". It
            // goes first and is selected, and it carries the "_ALL_ITEMS_" marker that DoSearch
            // treats as no filter.
            string allText = "All (" + dvUniqueValues.Table.Rows.Count + ")";
            lic.Insert(0, new ListItem(allText, "_ALL_ITEMS_"));
            _ValueList.SelectedIndex = 0;
        }

        /// <summary>
        /// Build order: field drop-down, optional break, value list, then an optional break and Go
        /// button. The fixed IDs ddl, vl and gb under this naming container tie posted values and
        /// events to the same controls on every request.
        /// </summary>
        protected override void CreateChildControls()
        {
            base.CreateChildControls();
            Controls.Clear();

            _BrowseField = new DropDownList();
            _BrowseField.ID = "ddl";

            _BrowseField.AutoPostBack = true;
            string[] allBrowseOptions = BrowseOptions.Split('|');
            foreach (string browseOption in allBrowseOptions)
            {
                string[] browseOptionPieces = browseOption.Split(',');
                _BrowseField.Items.Add(new ListItem(browseOptionPieces[0], browseOptionPieces[1]));
            }

            _BrowseField.SelectedIndexChanged += new EventHandler(_BrowseField_SelectedIndexChanged);

            Controls.Add(_BrowseField);

            if (LineBreakControls)
            {
                Literal l = new Literal();
                l.Text = "<br/>";
                Controls.Add(l);
            }

            // An empty Mode or "listbox" gives a ListBox and "dropdownlist" gives a DropDownList;
            // any other value leaves _ValueList null, so Mode must be one of these.
            if (Mode.ToLower() == string.Empty || Mode.ToLower() == "listbox")
            {
                _ValueList = new ListBox();
            }
            else if (Mode.ToLower() == "dropdownlist")
            {
                _ValueList = new DropDownList();
            }

            _ValueList.ID = "vl";

            // Without a Go button, a selection posts back at once; with one, the postback comes
            // from the button click.
            _ValueList.AutoPostBack = !ShowGoButton;
            Controls.Add(_ValueList);
            _ValueList.SelectedIndexChanged += new EventHandler(_ValueList_SelectedIndexChanged);

            if (ShowGoButton)
            {
                if (LineBreakControls)
                {
                    Literal l = new Literal();
                    l.Text = "<br/>";
                    Controls.Add(l);
                }

                _GoButton = new Button();
                _GoButton.ID = "gb";
                _GoButton.Text = "Go";
                _GoButton.Click += new EventHandler(_GoButton_Click);
                Controls.Add(_GoButton);
            }

        }

        #region Non viewstate properties
        public bool LineBreakControls
        {
            get
            {
                return _LineBreakControls;
            }
            set
            {
                _LineBreakControls = value;
            }
        }

        public bool ShowGoButton
        {
            get
            {
                return _ShowGoButton;
            }
            set
            {
                _ShowGoButton = value;
            }
        }
        #endregion

        /// <summary>
        /// Changing the field rebinds the values for the new field and falls back to the All entry,
        /// so the search covers every album, sorted by the new field.
        /// </summary>
        private void _BrowseField_SelectedIndexChanged(object sender, EventArgs e)
        {
            DataBindValues();
            _ValueList.SelectedIndex = 0;
            DoSearch();
        }

        private void DoSearch()
        {
            // The album clause is required in every search; the value clause is added only when a
            // real value is chosen.
            BooleanQuery query = new BooleanQuery();
            TermQuery typequery = new TermQuery(new Term("type", "album"));
            query.Add(typequery, true, false);

            Sort s = new Sort(_BrowseField.SelectedValue);

            if (_ValueList.SelectedValue != "_ALL_ITEMS_")
            {
                // An exact term match, unlike A2Z's prefix query: the chosen value must equal an
                // indexed term.
                typequery = new TermQuery(new Term(_BrowseField.SelectedValue , _ValueList.SelectedValue));
                query.Add(typequery, true, false);
            }

            SearchDefinition sd = new SearchDefinition(query, "album", s);

            this.BasePage.SearchRequested(this, sd);
        }

        public string Mode
        {
            get
            {
                if (ViewState["Mode"] != null)
                    return (string)ViewState["Mode"];

                return string.Empty;
            }
            set
            {
                ViewState["Mode"] = value;
            }

        }

        /// <summary>
        /// Follows searches made by other controls. If the search carries a keyword whose name is
        /// one of this widget's fields, that field is selected, and its values are rebound if the
        /// field changed. The keyword's value is then selected when it appears in the list. No
        /// search is sent from here.
        /// </summary>
        private void BasePage_SearchRequest(object sender, SearchedArgs args)
        {
            Control requestor = sender as Control;
            if (requestor != null &&
                requestor.ClientID != ClientID)
            {
                KeywordSearch keyValuePair = args.SearchDefinition.KeywordSearch;
                if (args.SearchDefinition.KeywordSearch != null)
                {
                    ListItem item = _BrowseField.Items.FindByValue(keyValuePair.Name);
                    if (item != null)
                    {
                        if (item.Value != _BrowseField.SelectedValue)
                        {
                            _BrowseField.SelectedValue = item.Value;
                            DataBindValues();
                        }

                        ListItem item2 = _ValueList.Items.FindByValue(keyValuePair.Value);
                        if (item2 != null)
                        {
                            _ValueList.SelectedValue = item2.Value;
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Runs the search for whatever field and value are currently selected.
        /// </summary>
        private void _GoButton_Click(object sender, EventArgs e)
        {
            DoSearch();
        }
    }
}
