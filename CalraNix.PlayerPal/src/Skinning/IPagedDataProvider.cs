/*
 * PageCount takes the page size, so the number of pages follows from itemsPerPage; GetPagedData
 * then returns one of those pages.
 */
using System.Web.UI.WebControls;

/*
 * Allows us to plug in a data source that can fetch a set of data one chunk at a time
 * so that we don't need to fetch it all (and perhaps process it) at once.
 * Application scenarios are things like search results or a database of tracks.
 */
namespace CalraNix.PlayerPal.Skinning
{
	public interface IPagedDataProvider
	{
		PagedDataSource GetPagedData(int page, int itemsPerPage);
		int PageCount(int itemsPerPage);
	}
}
