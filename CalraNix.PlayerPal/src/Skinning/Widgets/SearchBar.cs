using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using PlayerPalPlugin;
using PlayerPalPlugin.Search;
using PlayerPalPlugin.RemoteAccess;
using Lucene.Net;
using Lucene.Net.Documents;
using Lucene.Net.Index;
using Lucene.Net.Analysis;
using Lucene.Net.QueryParsers;
using Lucene.Net.Search;
using Lucene.Net.Util;
using CalraNix.PlayerPal;
using CalraNix.PlayerPal.Skinning;

namespace CalraNix.PlayerPal.Skinning.Widgets
{
    /// <summary>
    /// A composite search box: a type drop-down, a text box, a Go button that can be hidden, and a
    /// random-search link. A submit builds a Lucene query in which every typed word must
    /// prefix-match one of the chosen type's fields and the document type must match. The query
    /// goes to BasePage.SearchRequested, which passes it to subscribed result controls. The
    /// drop-down's choice is kept across sessions, and changing it re-runs the search at once.
    /// </summary>
    public class SearchBar : CompositeControl
    {
        private TextBox _TextBox;
        private Button _Button;
        private DropDownList _RestrictionList;
        /// <summary>
        /// Has the form "Label,value:Label,value", with each pair separated by a colon and label
        /// and value by a comma.
        /// </summary>
        private string _SearchTypeChoices = string.Empty;
		/// <summary>
		/// Sent with the random-search command as the number of results to pick.
		/// </summary>
		private int _RandomResultsToDisplay = 1;

        private bool _HideRandom;

        private bool _HideGo;
        private LinkButton _RandomSearch;

        public SearchBar()
        {
            
        }

        public string TextBoxSize
        {
            get
            {
                if (ViewState["TextBoxSize"]!=null)
                {
                    return (string)ViewState["TextBoxSize"];
                }
                return string.Empty;
            }
            set
            {
                ViewState["TextBoxSize"] = value;
            }
        }

        public string ButtonText
        {
            get
            {
                if (ViewState["ButtonText"] != null)
                {
                    return (string)ViewState["ButtonText"];
                }
                return "Go";
            }
            set
            {
                ViewState["ButtonText"] = value;
            }
        }
        

        public string SearchTypeChoices
        {
            get
            {
                return _SearchTypeChoices;
            }
            set
            {
                _SearchTypeChoices = value;
            }
        }


        public bool HideRandom
        {
            get
            {
                return _HideRandom;
            }
            set
            {
                _HideRandom = value;
            }
        }


        public bool HideGo
        {
            get
            {
                return _HideGo;
            }
            set
            {
                _HideGo = value;
            }
        }


        protected override void CreateChildControls()
        {
            Controls.Clear();

            Panel p = new Panel();
            p.ID = "sbPanel";

            if (SearchTypeChoices == string.Empty)
            {
                // The default gives two choices, Albums with value album and Tracks with value
                // track.
                SearchTypeChoices = "Albums,album:Tracks,track";
            }

            _RestrictionList = new DropDownList();
            string[] options = SearchTypeChoices.Split(':');
            foreach (string option in options)
            {
                string[] choiceParts = option.Split(',');                
                // A pair without exactly one comma makes the whole control fail to build rather
                // than being skipped.
                if (choiceParts.Length !=2)
                {
                    throw new ArgumentException("The SearchTypeChoices argument is wrong.  Please correct it.");
                }
                _RestrictionList.Items.Add(new ListItem(choiceParts[0], choiceParts[1]));
            }
            _RestrictionList.SelectedIndexChanged += new EventHandler(_RestrictionList_SelectedIndexChanged);
            _RestrictionList.ID = "srl";
            _RestrictionList.AutoPostBack = true;
            // A single choice leaves nothing to pick, so the list is hidden but still supplies the
            // selected value.
            if (_RestrictionList.Items.Count == 1)
            {
                _RestrictionList.Visible=false;
            }

            p.Controls.Add(_RestrictionList);
            
            _TextBox = new TextBox();
            _TextBox.ID = "stb";
            _TextBox.Attributes.Add("size", this.TextBoxSize);
            p.Controls.Add(_TextBox);
            // Focus goes to the box whenever the control builds, so typing can start straight
            // away.
            Page.SetFocus(_TextBox);

            _Button = new Button();
            _Button.ID = "sb";            
            _Button.Text = ButtonText;
            _Button.Click += new EventHandler(_Button_Click);
            if (HideGo)
            {
                // Hidden by CSS rather than Visible=false, so the button still renders and can act
                // as the panel's default button.
                _Button.Attributes.Add("style", "visibility:hidden;display:none;width:0px;height:0px;");
            }
            p.Controls.Add(_Button);

            // Pressing Enter in the text box submits through this button's click handler, even
            // when the button is hidden.
            p.DefaultButton = _Button.ID;

            Literal l = new Literal();
            l.ID = "sp";
            l.Text = "&nbsp;";
            p.Controls.Add(l);

            this._RandomSearch = new LinkButton();
            this._RandomSearch.ID = "rnd";            
            this._RandomSearch.Click += new EventHandler(_RandomSearch_Click);
            this._RandomSearch.Text = "?";
            this._RandomSearch.Visible = (!HideRandom);


            p.Controls.Add(this._RandomSearch);


            Controls.Add(p);            
        }

        public string SelectedSearchType
        {
            get
            {
                return _RestrictionList.SelectedValue;
            }
        }

        protected override void OnLoad(System.EventArgs e)
        {
            base.OnLoad(e);
            this.EnsureChildControls();
            // Restores the choice stored under the list's ClientID, falling back to the posted
            // selection. This runs after postback data is loaded.
            _RestrictionList.SelectedValue = this.GetInterSessionSetting(_RestrictionList.ClientID, _RestrictionList.SelectedValue);
        }

        private void _Button_Click(object sender, EventArgs e)
        {
            this.EnsureChildControls();
            this.DoSearch();
        }

        private void DoSearch()
        {
            BasePage bp = Page as BasePage;
            if (bp == null)
            {
                throw new Exception("The PlayerPal SearchBar widget must be on a page derived from BasePage.");
            }

            // Only album and track have field lists. The per-word loop needs one of them whenever
            // text is entered.
            string searchType = _RestrictionList.SelectedValue;
            string[] primaryFields = null;

			//we need to look at all fields, not just after appending * to search.  This is because prefixQuery we chose to use, is so much faster than other types of wildcard searched, but it does match against full
			//words.
			switch (searchType)
			{
				case "album":
					primaryFields = new String[] {"albumtitle", "albumartist", "author", "year", "genre"};
					break;
				case "track":
					primaryFields = new String[] {"title", "author", "year", "genre"};
					break;
			}


            BooleanQuery searchTerm = new BooleanQuery();
            if (_TextBox.Text.Trim().Length > 0)
            {
                // The text is split on spaces, skipping empty words, and each word's inner query
                // ORs prefix matches over the fields. Adding it as required means every word must
                // match somewhere. For example, "blue mon" with album finds albums where "blue"
                // prefixes the title, artist, author, year or genre, and "mon" does too.
                string[] split = _TextBox.Text.Split(new char[] {' '}, StringSplitOptions.RemoveEmptyEntries);
                foreach (string term in split)
                {
                    BooleanQuery singleTerm = new BooleanQuery();
                    foreach (string field in primaryFields)
                    {
                        PrefixQuery pq = new PrefixQuery(new Term(field, term));
                        singleTerm.Add(pq, false, false);
                    }
                    searchTerm.Add(singleTerm, true,false);
                }
            }            

            //NOTE:If you change this, make sure to fix the code in DoRandomSearch() that runs when you press the random search widget!
            TermQuery typeQuery = new TermQuery(new Term("type", searchType));            
            // This clause is required as well. With blank text it is the only clause, so the
            // search returns every document of the selected type.
            searchTerm.Add(typeQuery, true, false);

            bp.SearchRequested(this, new SearchDefinition(searchTerm, searchType));            
        }

        private void _RestrictionList_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The choice is stored before searching, so it survives into later sessions even if
            // the search fails.
            this.SetInterSessionSetting(_RestrictionList.ClientID, _RestrictionList.SelectedValue);
            DoSearch();
        }


        private void _RandomSearch_Click(object sender, EventArgs e)
        {
			((BasePage)Page).DoCommand(this, new CommandEventArgs("Search.DoRandomSearch", _RestrictionList.SelectedValue + BaseCommand.ArgSplitter + RandomResultsToDisplay.ToString()));            
        }


		public int RandomResultsToDisplay
		{
			get
			{
				return _RandomResultsToDisplay;
			}
			set
			{
				_RandomResultsToDisplay = value;
			}
		}

		public bool _GrabFocusOnLoad;
		public bool GrabFocusOnLoad
		{
			get
			{
				return this._GrabFocusOnLoad;
			}
			set
			{
				this._GrabFocusOnLoad = value;
			}
		}
    }
}
