/*
 * Page arithmetic shared by the paged data providers. Pages count from 1, and the end index is
 * inclusive: page 2 of 10 per page over 15 items runs from index 10 to 14.
 */
namespace CalraNix.PlayerPal.Skinning.Data
{
	public abstract class BasePagedDataProvider
	{
		protected int CalculateStartIndex(int page, int itemsPerPage)
		{
			return (page - 1) * itemsPerPage;
		}

		protected int CalculateEndIndex(int page, int itemsPerPage, int itemCount)
		{
			return System.Math.Min(page * itemsPerPage, itemCount) - 1;
		}

		protected int PageCount(int itemCount, int itemsPerPage)
		{
			return (itemCount + itemsPerPage - 1) / itemsPerPage;
		}
	}
}
