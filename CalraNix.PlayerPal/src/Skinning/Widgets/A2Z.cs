/*
 * Builds an album browser bar: a drop-down of fields to browse by, followed by ALL and A to Z link
 * buttons. Choosing a letter or changing the field builds a Lucene query that requires type
 * "album". Unless ALL is chosen, it also requires a prefix match of the letter on the selected
 * field. The results are sorted by that field, and the query goes to the hosting page through
 * SearchRequested. The control also listens to the page's SearchRequest event, so its letter
 * highlight is cleared when another control starts a search.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lucene.Net.Search;
using Lucene.Net.Index;
using System.Collections;

namespace CalraNix.PlayerPal.Skinning.Widgets
{
    public class A2Z : CompositeControl
    {
        public DropDownList _BrowseField;
        /// <summary>
        /// Holds pairs separated by '|', each pair as text,value; "Artist,artist|Album,album" gives
        /// two items with the values artist and album. Every entry needs a comma, or reading
        /// parts[1] throws IndexOutOfRangeException.
        /// </summary>
        private string _BrowseOptions = "";
        /// <summary>
        /// Holds the link buttons in the order they were created, so index 0 is always ALL.
        /// </summary>
        private ArrayList _Buttons = new ArrayList();
        public A2Z()
        {

        }

        protected override void OnLoad(EventArgs e)
        {
            // Child controls must exist before the buttons or the drop-down are used below.
            this.EnsureChildControls();
            base.OnLoad(e);

            // The page object is new on each request, so the handler is subscribed again on every
            // load, postbacks included.
            this.BasePage.SearchRequest += new BasePage.SearchHandler(BasePage_SearchRequest);

            // On a first request ALL is highlighted and all albums are searched; on postbacks the
            // search comes from the button and drop-down handlers instead.
            if (!Page.IsPostBack)
            {
                SetAllSelected();
                DoSearch("all");
            }
        }

        private void SetAllSelected()
        {
            SetNoSelected();
            LinkButton allButton = _Buttons[0] as LinkButton;
            if (allButton != null)
            {
                allButton.CssClass = "a2z-selected";
            }
        }

        public string BrowseOptions
        {
            get { return _BrowseOptions; }
            set { _BrowseOptions = value; }
        }

        protected override void CreateChildControls()
        {
            base.CreateChildControls();
            // Clears whatever the base added so that the hierarchy is built from scratch each
            // time.
            Controls.Clear();

            _BrowseField = new DropDownList();
            // Posts back as soon as the field changes, so that the server-side handler resets to
            // ALL.
            _BrowseField.AutoPostBack = true;
            _BrowseField.SelectedIndexChanged += new EventHandler(_BrowseField_SelectedIndexChanged);
            Controls.Add(_BrowseField);
            string[] optionsPair = BrowseOptions.Split('|');
            
            foreach (string option in optionsPair)
            {
                string[] parts = option.Split(',');
                _BrowseField.Items.Add(new ListItem(parts[0], parts[1]));
            }
            Literal l1 = new Literal();
            l1.Text = "&nbsp;&nbsp;&nbsp;&nbsp;";
            Controls.Add(l1);
            // ALL must stay first, because SetAllSelected reads _Buttons[0].
            string[] links = new string[] {"ALL", "A", "B", "C", "D", "E", "F", "G", "H", "I", "J", "K", "L", "M", "N", "O", "P", "Q", "R", "S", "T", "U", "V", "W", "X", "Y", "Z" };
            foreach(string lbs in links)
            {
                LinkButton lb = new LinkButton();
                lb.Text = lbs;
                lb.Click += new EventHandler(lb_Click);

                Controls.Add(lb);
                _Buttons.Add(lb);

                Literal l = new Literal();
                l.Text = "&nbsp;&nbsp;";
                Controls.Add(l);
            }
        }

        private void lb_Click(object sender, EventArgs e)
        {
            LinkButton lb = sender as LinkButton;
            // The button text is the letter or ALL; DoSearch compares it to "all" without regard
            // to case.
            string str = lb.Text;
            SetNoSelected();
            lb.CssClass = "a2z-selected";
            DoSearch(str);
        }

        private void SetNoSelected()
        {
            foreach (LinkButton lb in _Buttons)
            {
                lb.CssClass = "";
            }
        }

        private void DoSearch(string txt)
        {
            BooleanQuery bq = new BooleanQuery();
            TermQuery tq = new TermQuery(new Term("type", "album"));
            // Clicking B with the field value artist, for example, adds a PrefixQuery for artist
            // values starting with "B"; Add(query, true, false) marks each clause as required, not
            // prohibited, so both clauses must match.
            if (txt.ToLower() != "all")
            {
                Term t = new Term(_BrowseField.SelectedValue, txt);

                PrefixQuery pq = new PrefixQuery(t);
                bq.Add(pq, true, false);
            }
            Sort sort = new Sort(_BrowseField.SelectedValue);
            bq.Add(tq, true, false);
            this.BasePage.SearchRequested(this, new PlayerPalPlugin.Search.SearchDefinition(bq, "album", sort));
        }

        private void _BrowseField_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A new browse field starts again from ALL.
            SetAllSelected();
            DoSearch("all");
        }

        private void BasePage_SearchRequest(object sender, SearchedArgs args)
        {
            Control c = sender as Control;

            // Searches raised by other controls clear the letter highlight, while this control's
            // own searches keep it.
            if (c.ClientID != this.ClientID)
            {
                SetNoSelected();
            }
        }
    }
}
