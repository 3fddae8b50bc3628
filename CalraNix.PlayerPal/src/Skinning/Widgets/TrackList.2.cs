/*
 * A paginated list of one album's tracks, found by a Lucene query that requires albumtitlekey to
 * equal AlbumTitle and type to equal track. AlbumTitle is kept in view state, so once set it
 * carries across post-backs.
 */
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;



using CalraNix.PlayerPal.Skinning;
using CalraNix.PlayerPal.Skinning.Widgets;
using CalraNix.PlayerPal.Skinning.Data;
using CalraNix.PlayerPal.UserControls;
using PlayerPalPlugin.RemoteAccess;
using Lucene.Net;
using Lucene.Net.Index;
using Lucene.Net.Search;

namespace CalraNix.PlayerPal.Skinning.Widgets
{
	public class TrackList : PaginatedDataList
	{
		public TrackList()
		{
		}

		public string AlbumTitle
		{
			get
			{
				if (ViewState["AlbumTitle"] != null)
				{
					return (string)ViewState["AlbumTitle"];
				}
				else
				{
					return string.Empty;
				}
			}
			set
			{
				ViewState["AlbumTitle"] = value;
			}
		}

		public string _AlbumTitle;








		public override IPagedDataProvider GetPagedDataProvider()
		{
			BooleanQuery hitsQuery = new BooleanQuery();
			// A TermQuery matches the whole stored term, so AlbumTitle must equal the indexed key
			// exactly, with no prefix or word matching.
			hitsQuery.Add(new TermQuery(new Term("albumtitlekey", this.AlbumTitle)), true, false);
			hitsQuery.Add(new TermQuery(new Term("type", "track")), true, false);
			Hits hits = IndexSearcherSingleton.Instance.Search(hitsQuery, new Sort(""));
			return new HitsPagedDataProvider(hits);
		}
	}
}
