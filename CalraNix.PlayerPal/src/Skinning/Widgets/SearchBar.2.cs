/*
 * Builds a search form and turns its input into a Lucene boolean query that it hands to the
 * hosting BasePage. The children are a type selector filled from SearchTypeChoices, a text box, a
 * Go button, a spacer and a random-search link. The Go button and a change of type both run the
 * search; the random link instead raises a command carrying the type and result count. The chosen
 * type is kept as an inter-session setting under the selector's client ID and restored on load.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using HandyObjects.Web;
using PlayerPalPlugin;
using PlayerPalPlugin.RemoteAccess;

using Lucene.Net;
using Lucene.Net.Index;
using Lucene.Net.Search;
using PlayerPalPlugin.Search;



namespace CalraNix.PlayerPal.Skinning.Widgets
{
	/// <summary>
	/// A search textbox, button and drop down search type selector
	/// </summary>
	public class SearchBar : CompositeControl
	{
		private System.Web.UI.WebControls.TextBox _TextBox;
		private System.Web.UI.WebControls.Button _Button;
		private System.Web.UI.WebControls.DropDownList _RestrictionList;
		private System.Web.UI.WebControls.LinkButton _RandomSearch;

		/// <summary>
		/// Entries are "Label,value" pairs separated by ':'.
		/// </summary>
		string _SearchTypeChoices =  string.Empty;

		public SearchBar()
		{
		}

		public string TextBoxSize
		{
			get
			{
				if (ViewState["TextBoxSize"] != null)
				{
					return (string)ViewState["TextBoxSize"];
				}
				else
				{
					return string.Empty;
				}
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
				else
				{
					return "Go";
				}
			}
			set
			{
				ViewState["ButtonText"] = value;
			}
		}


		public string SearchTypeChoices
		{
			get {	return _SearchTypeChoices;			}
			set	{ _SearchTypeChoices = value;	}
		}


		bool _HideRandom = false;
		public bool HideRandom
		{
			get {	return _HideRandom;			}
			set	{ _HideRandom = value;	}
		}
      
		bool _HideGo = false;
		public bool HideGo 
		{
			get {	return _HideGo;			}
			set	{ _HideGo = value;	}
		}
      

		protected override void CreateChildControls()
		{
			Controls.Clear();

			// The default gives two choices: Albums with value album and Tracks with value track.
			if (SearchTypeChoices == string.Empty)
				SearchTypeChoices = "Albums,album:Tracks,track";

			_RestrictionList = new System.Web.UI.WebControls.DropDownList();
			foreach(string searchChoice in SearchTypeChoices.Split(':'))
			{
				string[] choiceParts = searchChoice.Split(',');
				// Each entry needs exactly one comma, so labels and values can contain neither ','
				// nor ':'.
				if (choiceParts.Length != 2)
					throw new ArgumentException("The SearchTypeChoices argument is wrong.  Please correct it.");
				_RestrictionList.Items.Add(new ListItem(choiceParts[0], choiceParts[1]));
			}

			_RestrictionList.SelectedIndexChanged += new EventHandler(_RestrictionList_SelectedIndexChanged);

			// Fixed IDs keep client IDs, and with them the posted values and the stored setting
			// key, the same on every request.
			_RestrictionList.ID = "srl";
			_RestrictionList.AutoPostBack = true;
			// With one choice the selector is hidden but its value still picks the search type.
			if (_RestrictionList.Items.Count == 1)
				_RestrictionList.Visible = false;
			
			Controls.Add(_RestrictionList);

			_TextBox = new System.Web.UI.WebControls.TextBox();
			_TextBox.ID = "stb";
			_TextBox.Attributes.Add("size", this.TextBoxSize);
			Controls.Add(_TextBox);

			
			_Button = new System.Web.UI.WebControls.Button();
			_Button.ID = "sb";
			_Button.Text = ButtonText;
			_Button.Click += new EventHandler(_Button_Click);
			if (HideGo)
			{
				// Hidden by inline style rather than Visible = false, so the button is still
				// rendered in the page.
				_Button.Attributes.Add("style", "visibility:hidden;display:none;width:0px;height:0px;");
			}

			Controls.Add(_Button);

			System.Web.UI.WebControls.Literal space = null;

			space = new Literal(); 
			space.ID = "sp";
			space.Text = "&nbsp;";
			Controls.Add(space);

			_RandomSearch = new LinkButton();
			_RandomSearch.ID = "rnd";
			_RandomSearch.Click += new EventHandler(_RandomSearch_Click);
			_RandomSearch.Text = "?";			
			_RandomSearch.Visible = !this.HideRandom;
			Controls.Add(_RandomSearch);
			
         
		}

		/// <summary>
		/// Valid only once child controls exist; before that the selector field is null.
		/// </summary>
		public string SelectedSearchType
		{
			get
			{
				return _RestrictionList.SelectedValue;
			}
		}
		
		override protected void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			EnsureChildControls();
			string formname = Utilities.FindFormName(Page.Controls, typeof(PlayerPal.Skinning.PlayerPalForm));
			if (formname != null)
			{
				// Tied only when a PlayerPalForm is found among the page's controls.
				Utilities.TieButton(_TextBox, _Button, formname);
			}
			if (_GrabFocusOnLoad)
			{
				Utilities.SetInitialSelect(_TextBox);
			}

			// Falls back to the selector's current value when nothing has been stored for this
			// client ID.
			_RestrictionList.SelectedValue = GetInterSessionSetting(_RestrictionList.ClientID, _RestrictionList.SelectedValue);
		}

		void _Button_Click(object sender, EventArgs e)
		{
			EnsureChildControls();
			DoSearch();
		}

		private void DoSearch()
		{
			BasePage basePage = this.Page as BasePage;
			// Results are delivered through BasePage.SearchRequested, so any other page type is
			// rejected here.
			if (basePage == null)
				throw new Exception("The PlayerPal SearchBar widget must be on a page derived from BasePage.");

			string docTypeToFind = _RestrictionList.SelectedValue;
			string[] fields = null;

			// The document type decides which indexed fields each word is looked for in.
			if (docTypeToFind == "album")
			{
				fields = new string[]{"albumtitle", "albumartist", "author", "year", "genre"};
			}
			else if (docTypeToFind == "track")
			{
				fields = new string[]{"title", "author", "year", "genre"};
			}
     
			BooleanQuery booleanQuery = new BooleanQuery();
			if (_TextBox.Text.Trim().Length > 0)
			{
				// Each space-separated word must match, as a prefix, in at least one field.
				// Consecutive spaces yield no empty words.
				foreach (string word in _TextBox.Text.Split(new char[] {' '}, StringSplitOptions.RemoveEmptyEntries))
				{
					BooleanQuery fieldOrs = new BooleanQuery();
					foreach(string field in fields)
					{
						PrefixQuery pq = new PrefixQuery(new Term(field, word));
						// Added as optional (not required, not prohibited), so a match in any one
						// field is enough.
						fieldOrs.Add(pq, false, false);
					}
					// Each word's group is required; for "red hot" on tracks the query is
					// (title:red* or author:red* or year:red* or genre:red*) and the same group
					// for hot.
					booleanQuery.Add(fieldOrs, true, false);
				}
			}

			TermQuery typeQuery = new TermQuery(new Term("type", docTypeToFind));
			// Always required, so empty text matches every document of the chosen type.
			booleanQuery.Add(typeQuery, true, false);

			basePage.SearchRequested(this, new SearchDefinition(booleanQuery, docTypeToFind));
		}

		private void _RestrictionList_SelectedIndexChanged(object sender, EventArgs e)
		{
			// The choice is saved before searching so it survives into later sessions.
			SetInterSessionSetting(_RestrictionList.ClientID, _RestrictionList.SelectedValue);
			DoSearch();
		}

		private void _RandomSearch_Click(object sender, EventArgs e)
		{
			// The argument is the type, BaseCommand.ArgSplitter, then the count, for example
			// album, the splitter and 1.
			DoCommand(this, new System.Web.UI.WebControls.CommandEventArgs("Search.DoRandomSearch", _RestrictionList.SelectedValue + BaseCommand.ArgSplitter + RandomResultsToDisplay.ToString()));
		}

		int _RandomResultsToDisplay = 1;
		public int RandomResultsToDisplay
		{
			get {	return _RandomResultsToDisplay;			}
			set	{ _RandomResultsToDisplay = value;	}
		}
      
		public bool _GrabFocusOnLoad = false;
		public bool GrabFocusOnLoad
		{
			get {	return _GrabFocusOnLoad;			}
			set	{ _GrabFocusOnLoad = value;	}
		}
   

	}
}
