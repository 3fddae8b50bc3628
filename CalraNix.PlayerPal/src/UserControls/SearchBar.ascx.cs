/*
 * Turns typed words and a track or album choice into a Lucene query and hands it to
 * PageBase.SearchRequested, which raises the page's SearchRequest event. The chosen restriction is
 * kept in a cookie and restored on first load. OnInit calls MyOnInit, which sets up client script
 * for initial select and Enter-to-search and subscribes to SearchRequest. Then InitializeComponent
 * hooks the server events. Changing the restriction reruns the search when text is present;
 * otherwise it resets the search through the page.
 */
namespace CalraNix.PlayerPal.UserControls
{
   using System;
   using System.Web.UI.WebControls;

   using Lucene.Net.Index;
   using Lucene.Net.Search;

   using PlayerPalPlugin.Search;

   using CalraNix.PlayerPal;
   using CalraNix.PlayerPal.Skinning;


   public class SearchBar : BaseControl
   {
      private const string RESTRICTION_COOKIE = "RESTRICTION_COOKIE";
      protected TextBox searchTextBox;
      protected System.Web.UI.WebControls.Button searchGoButton;
      protected DropDownList searchRestrictionList;
      
      #region Page Load
      private void Page_Load(object sender, EventArgs e)
      {
         if(!this.Page.IsPostBack)
         {
            // On first load only, the cookie's value becomes the selection, and without a cookie
            // the markup's default stays. A value missing from the list makes the SelectedValue
            // setter throw.
            this.searchRestrictionList.SelectedValue = this.Request.Cookies[RESTRICTION_COOKIE] == null ? 
               this.searchRestrictionList.SelectedValue : this.Request.Cookies[RESTRICTION_COOKIE].Value;
         }
      }
      #endregion

      #region Web Form Designer generated code
      override protected void OnInit(EventArgs e)
      {
         //
         // CODEGEN: This call is required by the ASP.NET Web Form Designer.
         //
         MyOnInit();
         // MyOnInit runs before InitializeComponent and base.OnInit, so the script hooks and the
         // page subscription exist before Load.
         InitializeComponent();
         base.OnInit(e);
      }
      
      /// <summary>
      /// Required method for Designer support - do not modify
      /// the contents of this method with the code editor.
      /// </summary>
      private void InitializeComponent()
      {    
         this.searchRestrictionList.SelectedIndexChanged += new System.EventHandler(this.searchRestrictionList_SelectedIndexChanged);
         this.searchGoButton.Click += new System.EventHandler(this.searchGoButton_Click);
         this.Load += new System.EventHandler(this.Page_Load);
      }
      #endregion

      private void searchGoButton_Click(object sender, System.EventArgs e)
      {
         RequestSearch();
      }

      private void RequestSearch()
      {
         string doctype               = this.GetDocType();
         // Only "album" and "track" have field lists, so entered text needs one of those two
         // selections.
         string[] queryFieldsToSearch = null;

         if(doctype == "album")
         {
            queryFieldsToSearch = new string[] {"albumtitle", "albumartist", "author", "year", "genre"};
         }
         else if(doctype == "track")
         {
			 queryFieldsToSearch = new string[] {"title", "author", "year", "genre"};
         }

         // The outer query adds each clause with required true, so every word and the type must
         // all match.
         BooleanQuery ANDedQueryConstraints = new BooleanQuery();

         // get the incoming search criteria:
         string queryText = GetSearchText().Trim();
         // Blank text adds no word clauses. Only the type constraint is left, so every document of
         // that type matches.
         if(queryText.Length > 0)
         {
            // split the words up, skipping empty ones, and do a lucene add for each
            string[] searchWords = GetSearchText().Split(new char[] {' '}, StringSplitOptions.RemoveEmptyEntries);
            // Words split on spaces with empty entries dropped, e.g. " red  hot" gives red and
            // hot; each adds one required clause.
            foreach(string single in searchWords)
            {
				// Each word gets an inner OR'ed query over all fields,
				// which is then required in the outer AND'ed query.
				BooleanQuery ORedQuery = new BooleanQuery();
               
				// Query: (1:Arsenal) OR (2:Arsenal) OR (3:Arsenal) OR (4:Arsenal)
				foreach(string field in queryFieldsToSearch)
				{
					Lucene.Net.Index.Term t = new Term(field, single);
					PrefixQuery prefixQuery = new PrefixQuery(t);
					// Clauses are optional inside the inner query, so a prefix match in any one
					// field is enough, e.g. red on tracks gives title:red* OR author:red* OR
					// year:red* OR genre:red*.
					ORedQuery.Add(prefixQuery, false, false);
				}
				ANDedQueryConstraints.Add(ORedQuery, true, false);
            }
         }

         // constrain the search to the type (track or album)
         TermQuery typeQuery = new TermQuery(new Term("type", doctype));
         // e.g. "red hot" as track gives +(title:red* ...) +(title:hot* ...) +type:track.
         ANDedQueryConstraints.Add(typeQuery, true, false);

         System.Diagnostics.Trace.WriteLine(ANDedQueryConstraints.ToString());
         SearchDefinition definition = new SearchDefinition(ANDedQueryConstraints, this.GetDocType());
         // SearchRequested raises SearchRequest only if a handler is subscribed.
         PageBase.SearchRequested(this, definition);
      }

      private string GetDocType()
      {
         return this.searchRestrictionList.SelectedValue;
      }
         
      private string GetSearchText()
      {
         return this.searchTextBox.Text;
      }

      private void searchRestrictionList_SelectedIndexChanged(object sender, System.EventArgs e)
      {
         // A DateTime.MaxValue expiry keeps the cookie across visits, so Page_Load can restore the
         // restriction later.
         this.Response.Cookies[RESTRICTION_COOKIE].Expires = System.DateTime.MaxValue;
         this.Response.Cookies[RESTRICTION_COOKIE].Value = this.searchRestrictionList.SelectedValue;
         // The test uses untrimmed text, so whitespace-only text also reruns a search, which then
         // constrains only the type.
         if (GetSearchText().Length > 0)
         {
            RequestSearch();
         }
         else
         {
            PageBase.ResetSearch();
         }
      }

      private void PageBase_SearchRequest(object sender, SearchedArgs args)
      {
      }
 
      public void MyOnInit()
      {
         PageUtilities.SetInitialSelect(this.searchTextBox);

         PageUtilities.TieButton(this.searchTextBox, 
								   this.searchGoButton);
         PageUtilities.TieButton(this.searchRestrictionList, 
								   this.searchGoButton);

         PageBase.SearchRequest += new BasePage.SearchHandler(this.PageBase_SearchRequest);
      }
   }
}
