/*
 * Lists the index documents that match both a media type and one keyword field value, one page at
 * a time through the PaginatedDataList base, sorted when a sort field is given. Each time the list
 * binds, GetPagedDataProvider builds the query from the ViewState-backed settings and wraps the
 * Lucene Hits in a HitsPagedDataProvider.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;


using HandyObjects;
using CalraNix.PlayerPal.Skinning.Data;

using PlayerPalPlugin;
using PlayerPalPlugin.RemoteAccess;
using PlayerPalPlugin.Search;

using Lucene.Net.Index;
using Lucene.Net.Search;
using Lucene.Net.Analysis.Standard;
using Lucene.Net.Documents;

using PPP = PlayerPalPlugin;


namespace CalraNix.PlayerPal.Skinning.Widgets
{
	/// <summary>
	/// LibraryItemsList allows you to display and play a list
	/// of songs, albums or artists based on specifying a MediaType, 
	/// and a KeywordField and KeywordValue.  For example, to show an album,
	/// you'd specify MediaType as album, KeywordField as album, and KeywordValue
	/// as the album name.
	/// </summary>
	public class LibraryItemsList : PaginatedDataList {

		public LibraryItemsList() : base () {}
		
		/// <summary>
		/// Stored in a plain field, not ViewState, so it must be set again on every request. It
		/// only matters when SortField is set.
		/// </summary>
		public bool ReverseSort {
			get {
				return _ReverseSort;
			}
			set {
				_ReverseSort = value;
			}
		}

		public bool _ReverseSort = false;

		public string SortField {
			get {
				if ( ViewState["SortField"] != null ) { 
					return (string)ViewState["SortField"];
				} else {
					return string.Empty;
				}
			}
			set {
				ViewState["SortField"] = value;
			}
		}

		/// <summary>
		/// Both clauses are required and neither is prohibited, so a document must match the type
		/// term and the keyword term exactly. The field name is lowercased but the value is not, so
		/// "Blue" only matches a term stored as "Blue".
		/// </summary>
		public override IPagedDataProvider GetPagedDataProvider() { 
			
			TermQuery  typeQuery =  new TermQuery(new Term("type",MediaType));
			TermQuery  keyQuery =   new TermQuery(new Term(KeywordField.ToLower(), KeywordValue));
			BooleanQuery bq =   new BooleanQuery();
			bq.Add (typeQuery, true, false);
			bq.Add (keyQuery, true, false);

			Hits arrangedHits=null;
			// Without a SortField the hits keep Lucene's default relevance order.
			if ( this.SortField != string.Empty ) {
				
			Sort sort = new Sort (this.SortField, this.ReverseSort);
			arrangedHits=IndexSearcherSingleton.Instance.Search (bq, sort);
			} else {
				arrangedHits=IndexSearcherSingleton.Instance.Search (bq);
			
			}
			return new HitsPagedDataProvider (arrangedHits);
		}

		public string MediaType {
			get {
				if ( ViewState["MediaType"] != null ) { 
					return (string)ViewState["MediaType"];
				} else {
					return string.Empty;
				}
			}
			set {
				ViewState["MediaType"] = value;
			}
		}
		public string KeywordField {
			get {
				if ( ViewState["KeywordField"] != null ) { 
					return (string)ViewState["KeywordField"];
				} else {
					return string.Empty;
				}
			}
			set {
				ViewState["KeywordField"] = value;
			}
		}
		public string KeywordValue {
			get {
				if ( ViewState["KeywordValue"] != null ) { 
					return (string)ViewState["KeywordValue"];
				} else {
					return string.Empty;
				}
			}
			set {
				ViewState["KeywordValue"] = value;
			}
		}

	}
}
