using System.Web.UI.WebControls;

namespace CalraNix.PlayerPal.Skinning
{
	/// <summary>
	/// Interface for controls that provide paged data.
	/// </summary>
	public interface IPagedDataProvider
	{
		PagedDataSource GetPagedData(int page, int itemsPerPage);
		int PageCount(int itemsPerPage);
	}
}
