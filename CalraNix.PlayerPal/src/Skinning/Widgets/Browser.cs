/*
 * Album browser made of two lists. The first chooses an index field to browse by. The second lists
 * that field's distinct values across album documents with their counts, headed by an "All" entry.
 * Changing either list, or pressing Go, builds an album query, optionally restricted to the chosen
 * value and sorted by the field, and passes it to the page through SearchRequested. It also
 * listens to the page's search requests from other controls and moves its own selections to match
 * a keyword search.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using System.Xml.XPath;
using PlayerPalPlugin.RemoteAccess;
using PlayerPalPlugin;
using Lucene.Net.Search;
using Lucene.Net.Index;

namespace CalraNix.PlayerPal.Skinning.Widgets
{
    public class Browser : CompositeControl
    {
        public DropDownList _BrowseField;

        /// <summary>
        /// Zero means no trimming. Otherwise, value text longer than this is shortened before the
        /// count is appended.
        /// </summary>
        public int _MaxTextLength;
        public int MaxTextLength
        {
            get { return _MaxTextLength; }
            set { _MaxTextLength = value; }
        }

        private ListControl _ValueList;

        public Browser()
        {
        }

        public string BrowseAllText
        {
            get
            {
                if (ViewState["BrowseAllText"] != null)
                {
                    return (string)ViewState["BrowseAllText"];
                }
                return string.Empty;
            }
            set { ViewState["BrowseAllText"] = value; }
        }

        /// <summary>
        /// Entries are separated by '|', and each is "text,fieldName". For example,
        /// "Artist,artist|Genre,genre" gives two browse choices. Every entry must contain a comma,
        /// including when the property is empty, because the split then yields one empty entry and
        /// allParts[1] throws.
        /// </summary>
        public string BrowseOptions
        {
            get
            {
                if (ViewState["BrowseOptions"] != null)
                {
                    return (string)ViewState["BrowseOptions"];
                }
                return string.Empty;
            }
            set { ViewState["BrowseOptions"] = value; }
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            // Subscribing here means this control hears search requests raised by other controls
            // on the same page.
            this.BasePage.SearchRequest += new BasePage.SearchHandler(BasePage_SearchRequest);
        }



        protected override void OnLoad(EventArgs e)
        {
            // Children are built before base.OnLoad and before any binding, so _BrowseField and
            // _ValueList exist when DataBindValues and DoSearch read them.
            EnsureChildControls();

            base.OnLoad(e);

            // On a first request, both lists are filled and an initial search is made. On
            // postbacks, the list contents come back from view state and searches are started by
            // the change and click events.
            if (!this.Page.IsPostBack)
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
            // Gathers each distinct value of the selected browse field among album documents, with
            // a count per value. The collector's table has "value" and "count" columns, as read
            // below.
            PlayerPalPlugin.Search.UniqueDocumentValueHitCollector collector = new PlayerPalPlugin.Search.UniqueDocumentValueHitCollector(
                IndexSearcherSingleton.Instance, _BrowseField.SelectedValue, 10);

            TermQuery tq = new TermQuery(new Term("type", "album"));
            IndexSearcherSingleton.Instance.Search(tq, collector);

            DataView dv = new DataView(collector.UniqueValues);
            // Values are listed in ascending text order.
            dv.Sort = "value ASC";

            ListItemCollection li = _ValueList.Items;
            li.Clear();

            foreach (DataRowView r in dv)
            {
                string value = (string)r["value"];
                string count = r["count"].ToString();
                string text = value;

                // For example, with MaxTextLength 10, a long album artist is cut by
                // StringUtils.Trim with ".." and then " (3)" is added. The item's value keeps the
                // full text, so the later term query still matches exactly.
                if (MaxTextLength != 0 && text.Length > MaxTextLength)
                {
                    text = StringUtils.Trim(text, MaxTextLength, "..");
                }

                text += " (" + count + ")";

                li.Add(new ListItem(text, value));
            }

            // The "All" count is the number of distinct values, not the number of albums: three
            // genres give "All (3)". The "_ALL_ITEMS_" sentinel is what DoSearch checks to skip
            // the value clause.
            string allItemText = "All (" + dv.Table.Rows.Count + ")";
            li.Insert(0, new ListItem(allItemText, "_ALL_ITEMS_"));
            // Every rebind resets the selection to "All".
            _ValueList.SelectedIndex = 0;
        }

        protected override void CreateChildControls()
        {
            base.CreateChildControls();

            // Clearing first means a second CreateChildControls call does not duplicate the
            // children.
            Controls.Clear();

            _BrowseField = new DropDownList();
            _BrowseField.ID = "ddl";

            // Choosing a browse field posts back at once, so the value list can be rebuilt for it.
            _BrowseField.AutoPostBack = true;

            string[] options = BrowseOptions.Split('|');
            foreach (string option in options)
            {
                string[] allParts = option.Split(new char[] { ',' });
                _BrowseField.Items.Add(new ListItem(allParts[0], allParts[1]));
            }

            _BrowseField.SelectedIndexChanged += new EventHandler(_BrowseField_SelectedIndexChanged);

            Controls.Add(_BrowseField);


            if (LineBreakControls)
            {
                Literal lit = new Literal();
                lit.Text = "<br/>";
                Controls.Add(lit);
            }

            // A Mode of "" or "listbox", in any case, gives a ListBox, and "dropdownlist" gives a
            // DropDownList. Any other Mode leaves _ValueList null, so the ID assignment below
            // throws.
            if (Mode.ToLower() == string.Empty || Mode.ToLower() == "listbox")
            {
                _ValueList = new ListBox();
            }
            else if (Mode.ToLower() == "dropdownlist")
            {
                _ValueList = new DropDownList();
            }

            _ValueList.ID = "vl";
            // Without a Go button, picking a value posts back and searches immediately. With one,
            // the search waits for the button.
            _ValueList.AutoPostBack = !ShowGoButton;

            Controls.Add(_ValueList);

            _ValueList.SelectedIndexChanged += new EventHandler(_ValueList_SelectedIndexChanged);

            if (ShowGoButton)
            {
                if (LineBreakControls)
                {
                    Literal lit = new Literal();
                    lit.Text = "<br/>";
                    Controls.Add(lit);
                }

                _GoButton = new Button();
                _GoButton.ID = "gb";
                _GoButton.Text = "Go";
                _GoButton.Click += new EventHandler(_GoButton_Click);
                Controls.Add(_GoButton);
            }
        }

        private bool _LineBreakControls;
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

        public Button _GoButton;

        public bool _ShowGoButton;
        public bool ShowGoButton
        {
            get { return _ShowGoButton; }
            set { _ShowGoButton = value; }
        }

        /// <summary>
        /// A new browse field means the old values no longer apply. The values are rebound for the
        /// new field, and all albums are searched, sorted by that field.
        /// </summary>
        private void _BrowseField_SelectedIndexChanged(object sender, EventArgs e)
        {
            DataBindValues();

            _ValueList.SelectedIndex = 0;

            DoSearch();
        }

        private void DoSearch()
        {
            BooleanQuery mainQ = new BooleanQuery();

            TermQuery tq = new TermQuery(new Term("type", "album"));

            mainQ.Add(tq, true, /*prohibited*/false);

            Sort sort;

            // Results are sorted by the browse field itself, so a genre browse lists albums
            // grouped by genre.
            sort = new Sort(_BrowseField.SelectedValue);

            // With "All" selected, no value clause is added, so every album document matches.
            if (_ValueList.SelectedValue != "_ALL_ITEMS_")
            {
                // The exact-term clause uses the untrimmed item value, which is why the list
                // stores full text as the value.
                tq = new TermQuery(new Term(_BrowseField.SelectedValue, _ValueList.SelectedValue));
                mainQ.Add(tq, true, /*prohibited*/false);
            }

            PlayerPalPlugin.Search.SearchDefinition sd = new PlayerPalPlugin.Search.SearchDefinition(mainQ,
                "album", sort);

            this.BasePage.SearchRequested(this, sd);
        }

        public string Mode
        {
            get
            {
                if (ViewState["Mode"] != null)
                {
                    return (string)ViewState["Mode"];
                }
                return string.Empty;
            }
            set { ViewState["Mode"] = value; }
        }

        /// <summary>
        /// Mirrors searches made elsewhere on the page, so the browser's selections stay consistent
        /// with what is shown.
        /// </summary>
        private void BasePage_SearchRequest(object sender, SearchedArgs args)
        {
            Control c = sender as Control;
            if (c != null)
            {
                // accept peoples' shouts in case we need to act on the new search request
                if (c.ClientID != this.ClientID)
                {
                    // find out whether we should handle it

                    PlayerPalPlugin.Search.KeywordSearch kws = args.SearchDefinition.KeywordSearch;
                    // Only keyword searches are mirrored, and only when the keyword's field name
                    // is one of the browse options.
                    if (args.SearchDefinition.KeywordSearch != null)
                    {
                        ListItem li = _BrowseField.Items.FindByValue(kws.Name);
                        if (li != null)
                        {
                            // make sure we're searching on the right thing:
                            if (li.Value != _BrowseField.SelectedValue)
                            {
                                // The values are rebound for the new field before the lookup,
                                // because the list still holds the previous field's values.
                                _BrowseField.SelectedValue = li.Value;
                                DataBindValues();
                            }
                            // If the keyword value is not in the list, the selection stays as it
                            // was, which is "All" after a rebind.
                            ListItem li2 = _ValueList.Items.FindByValue(kws.Value);
                            if (li2 != null)
                            {
                                _ValueList.SelectedValue = li2.Value;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Used only when ShowGoButton is set; it runs the same search as an immediate postback
        /// would.
        /// </summary>
        private void _GoButton_Click(object sender, EventArgs e)
        {
            DoSearch();
        }
    }

}
