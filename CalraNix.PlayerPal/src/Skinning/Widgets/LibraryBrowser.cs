/*
 * Paginated list of the distinct values of one index field among documents of a media type,
 * "album" by default. A unique-value collector gathers those values during a type query. On its
 * own the browser binds itself on the first request; inside a LibraryBrowserGroup the group binds
 * only the selected browser. The browse field and the command names are kept in view state.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using CalraNix.PlayerPal.Skinning.Data;
using Lucene.Net.Index;
using Lucene.Net.Search;
using PlayerPalPlugin.RemoteAccess;
using PlayerPalPlugin.Search;

namespace CalraNix.PlayerPal.Skinning.Widgets
{
	/// <summary>
	/// A simple browse control for browsing the library.
	/// </summary>
	/// <example>
	/// <code>
	/// <CalraNix:LibraryBrowser FieldToBrowseBy="artist" OnCommand="OnLibraryBrowserCommand"/>
	/// </code>
	/// </example>
	[ParseChildren(ChildrenAsProperties=true)]
	public class LibraryBrowser : PaginatedDataList
	{
		#region Private members
		string _DisplayName;
		public bool _ForceRender = false;
		#endregion

		/// <summary>
		/// Kept in a plain field, unlike the view-state properties, so a value set in code lasts
		/// only for the current request.
		/// </summary>
		private string _MediaType = "album";

		#region Methods
		
		public LibraryBrowser()
		{
			
		}

		protected override void OnLoad (EventArgs e)
		{
			base.OnLoad (e);
			// Inside a group, binding is left to the group so that hidden browsers do not run a
			// search.
			if (!IsInLibraryBrowserGroup() && !this.Page.IsPostBack)
			{
				this.DataBind();
			}
		}
		private bool IsInLibraryBrowserGroup()
		{
			LibraryBrowserGroup group = this.Parent as LibraryBrowserGroup;
			return group != null;
		}
		public override IPagedDataProvider GetPagedDataProvider()
		{
            // The field name is lowercased, so "Artist" and "artist" browse the same field.
            UniqueDocumentValueHitCollector uniqueHitCollector
                = new UniqueDocumentValueHitCollector(IndexSearcherSingleton.Instance, FieldToBrowseBy.ToLower());
            TermQuery termQuery = new TermQuery(new Term("type", MediaType));
		    
            // The search fills the collector's unique-value table; the empty sort makes the
            // provider fall back to "value ASC".
            IndexSearcherSingleton.Instance.Search(termQuery, uniqueHitCollector);
		    return new HitCollectorPagedDataProvider(uniqueHitCollector, "");
		}
		#endregion

		#region Public Properties
		/// <summary>
		/// Matched against the index's "type" field, so it must equal a stored type such as
		/// "album".
		/// </summary>
		public string MediaType
		{
			get { return _MediaType; }
			set { _MediaType = value; }
		}

		/// <summary>
		/// Gets or sets the name that should be listed in the dropdown list of other browser controls on the page.
		/// For example, NameToDisplay="Artist".
		/// </summary>
		public string NameToDisplay
		{
			get { return _DisplayName; }
			set { _DisplayName = value; }
		}

		/// <summary>
		/// Gets or sets the field in the index that should be browsed by.  Must be unique, so for example "track"
		/// is invalid because it is not guarunteed to be unique.
		/// </summary>
		public string FieldToBrowseBy
		{
			get
			{
				// An unset field returns empty, which makes the collector browse an empty field
				// name.
				if (ViewState["FieldToBrowseBy"] != null)
				{
					return (string)ViewState["FieldToBrowseBy"];
				}
				else
				{
					return string.Empty;
				}
			}
			set { ViewState["FieldToBrowseBy"] = value; }
		}
		

		/// <summary>
		/// Gets or sets the broadcast event to be executed when the user wants to play the browser contents.  Keep in mind
		/// that the entire box or lisbox will trigger this command when double clicked.  Doesn't really make sense
		/// to double click on things like "track" because its not the entire searchable field eg. you dont want to double click "Les" 
		/// below "Paul".  Whole fields only please, like artist or title.
		/// </summary>
		public string PlayCommand
		{
			get
			{
				if (ViewState["PlayCommand"] != null)
				{
					return (string)ViewState["PlayCommand"];
				}
				else
				{
					return string.Empty;
				}
			}
			set { ViewState["PlayCommand"] = value; }
		}

		/// <summary>
		/// Gets or sets the command to broadcast when the user wants to add the item to the current playlist.
		/// This command is only triggered when the user clicks the add link on the right hand side, so they
		/// user wont trigger this command by double clicking.  Keep in mind the user can click on this specific
		/// field, so you can specialise adding tracks for example.
		/// </summary>
		public string AddCommand
		{
			get
			{
				if (ViewState["AddCommand"] != null)
				{
					return (string)ViewState["AddCommand"];
				}
				else
				{
					return string.Empty;
				}
			}
			set { ViewState["AddCommand"] = value; }
		}
		#endregion
	}
}
