using System.Web.UI.WebControls;
using PlayerPalPlugin.Search;

namespace CalraNix.PlayerPal.Search
{
	/// <summary>
	/// Performs a specific kind of search.
	/// </summary>
	public interface ISearchCommand
	{
		PagedDataSource Execute(SearchDefinition definition, int pageIndex, int pageSize);
	}
}
