/*
 * Alphabet browse bar: a drop-down picks which index field to browse, and a row of ALL and A–Z
 * link buttons issues album searches on that field. Each click or field change builds a Lucene
 * BooleanQuery limited to album documents, adds a prefix clause for the chosen letter when one is
 * picked, and sorts by the chosen field. The query goes to the hosting BasePage through
 * SearchRequested. The control also listens to the page's SearchRequest event, so its highlight
 * clears when another control starts a search.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using System.Collections;

using Lucene.Net;
using Lucene.Net.Analysis;
using Lucene.Net.Documents;
using Lucene.Net.Index;
using Lucene.Net.QueryParsers;
using Lucene.Net.Search;
using Lucene.Net.Store;

using HandyObjects.Query;

using PlayerPalPlugin.Search;

namespace CalraNix.PlayerPal.Skinning.Widgets
{
	public class A2Z : CompositeControl
	{
        public DropDownList _BrowseField = null;

        /// <summary>
        /// BrowseOptions lives in a plain field, not view state, so it must be set again on every
        /// request before child controls are created.
        /// </summary>
        private string _BrowseOptions = "";
        /// <summary>
        /// Holds the link buttons in creation order; index 0 is ALL, which SetAllSelected relies
        /// on.
        /// </summary>
        private ArrayList _Buttons = new ArrayList(27);

        public A2Z()
		{
            
		}

        /// <summary>
        /// Child controls are created first so the drop-down and buttons exist before any search is
        /// built. On the first request the ALL button is highlighted and an unfiltered album search
        /// is sent; on postbacks the click and change handlers run the search.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            EnsureChildControls();
            base.OnLoad(e);

            // The handler is attached on each load, because the control and its subscriptions are
            // rebuilt on every request.
            this.BasePage.SearchRequest += new BasePage.SearchHandler(BasePage_SearchRequest);
            
            if (!Page.IsPostBack)
            {
                SetAllSelected();
                DoSearch("all");
            }
        }

        private void SetAllSelected()
        {
            SetNoSelected();
            LinkButton lb = (_Buttons[0] as LinkButton);
            if (lb!=null)
                lb.CssClass = "a2z-selected";
        }

        public string BrowseOptions
        {
            get
            {
                return _BrowseOptions;
            }
            set
            {
                _BrowseOptions = value;
            }
        }

        protected override void CreateChildControls()
        {
            base.CreateChildControls();
            Controls.Clear();

            _BrowseField = new DropDownList();

            _BrowseField.AutoPostBack = true;
            _BrowseField.SelectedIndexChanged += new EventHandler(_BrowseField_SelectedIndexChanged);
            
            Controls.Add(_BrowseField);

            // The format is "Text,Value|Text,Value", each pair becoming one list item; every entry
            // needs a comma because the second piece is read by index.
            string[] allBrowseOptions = BrowseOptions.Split('|');
            foreach (string browseOption in allBrowseOptions)
            {
                string[] browseOptionPieces = browseOption.Split(',');
                _BrowseField.Items.Add(new ListItem(browseOptionPieces[0], browseOptionPieces[1]));
            }

            Literal l = new Literal();
            l.Text = "&nbsp;&nbsp;&nbsp;&nbsp;";
            Controls.Add(l);

            // Twenty-seven buttons, matching the ArrayList's capacity; the literal after each one
            // only adds spacing.
            foreach (string alphachar in new string[] {"ALL","A","B","C","D","E","F","G","H","I","J","K","L","M","N","O","P","Q","R","S","T","U","V","W","X","Y","Z"})
            {
                LinkButton lb = new LinkButton();
                lb.Text = alphachar;
                lb.Click += new EventHandler(lb_Click);
                Controls.Add(lb);
                _Buttons.Add(lb);

                Literal l2 = new Literal();
                l2.Text = "&nbsp;&nbsp;";
                Controls.Add(l2);
            }

        }

        /// <summary>
        /// Only the clicked button stays highlighted, and its text, either ALL or one letter,
        /// drives the search.
        /// </summary>
        private void lb_Click(object sender, EventArgs e)
        {
            LinkButton clickedButton = sender as LinkButton;
            string clickedText = clickedButton.Text;
            SetNoSelected();
            clickedButton.CssClass = "a2z-selected";
            DoSearch(clickedText);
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


            BooleanQuery query = new BooleanQuery();

            TermQuery typequery = new TermQuery(new Term("type", "album"));

            // ALL, in any letter case, skips the letter clause, so every album matches.
            if (txt.ToLower() != "all")
            {

                Term t = new Term(_BrowseField.SelectedValue, txt);
                PrefixQuery wq2 = new PrefixQuery(t);
                // In this Add overload, the flags true and false make the clause required and not
                // prohibited, so both the prefix clause and the album-type clause must match.
                query.Add(wq2, true, false);
            }

            // Results are sorted by the same field the letter filters on.
            Sort s = new Sort(_BrowseField.SelectedValue);
            query.Add(typequery, true, false);
            this.BasePage.SearchRequested(this, new SearchDefinition(query, "album", s));
           
        }

        private void _BrowseField_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetAllSelected();
            DoSearch("all");
        }

        private void BasePage_SearchRequest(object sender, SearchedArgs args)
        {
            Control requestor = sender as Control;
            // A search from another control clears all highlights; this control's own searches
            // keep theirs.
            if (requestor.ClientID != ClientID)
            {
                SetNoSelected();
            }
        }
	}
}
