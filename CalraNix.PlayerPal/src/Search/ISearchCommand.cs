/*
 * Runs a search and returns one page of results, chosen by index and size.
 */
using CalraNix.PlayerPal.Search;
using PlayerPalPlugin.Search;
using System.Web.UI.WebControls;

namespace CalraNix.PlayerPal.Search
{
	public interface ISearchCommand
	{
		PagedDataSource Execute(SearchDefinition definition, int pageIndex, int pageSize);
	}
}
