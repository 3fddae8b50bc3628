/*
 * Turns Lucene search hits into one page of table rows: each hit's fields become columns, only the
 * requested page's hits are copied, and the total hit count is handed on so the pager can count
 * pages.
 */
using System.Data;
using System.Web.UI.WebControls;
using Lucene.Net.Search;

namespace CalraNix.PlayerPal.Skinning.Data
{
	public class HitsPagedDataProvider : BasePagedDataProvider, IPagedDataProvider
	{
		private readonly Hits hits;
		
		public HitsPagedDataProvider(Hits hits) {
			this.hits = hits;
		}

		#region Implementation of IPagedDataProvider

		/// <summary>
		/// Returns null for null or empty hits. Columns come from the first hit's fields, and a field
		/// that only a later hit holds gets its column as it is copied. The copy loop treats the end
		/// index as inclusive.
		/// </summary>
		public System.Web.UI.WebControls.PagedDataSource GetPagedData(int page, int itemsPerPage) {
            if (hits == null || hits.Length() <= 0) return null;

            int start = this.CalculateStartIndex(page, itemsPerPage);
            int end = this.CalculateEndIndex(page, itemsPerPage, hits.Length());
			
            DataTable pageTable = new DataTable("hits");
            foreach (Lucene.Net.Documents.Field f in hits.Doc(0).fields) {
                pageTable.Columns.Add(f.Name());
            }

            for (int i = start; i <= end; i++) {
                DataRow row = pageTable.NewRow();
                foreach (Lucene.Net.Documents.Field f in hits.Doc(i).fields) {
                    if (!pageTable.Columns.Contains(f.Name())) pageTable.Columns.Add(f.Name());
                    row[f.Name()] = f.StringValue(); 
                }
                pageTable.Rows.Add(row);
            }

            PagedDataSource source = new PagedDataSource();
            source.AllowPaging = true;
            // Custom paging tells the data source that the table holds only this page, while
            // VirtualCount still carries the full hit total.
            source.AllowCustomPaging = true;
            source.VirtualCount = hits.Length();
            source.PageSize = itemsPerPage;
            source.DataSource = pageTable.DefaultView;
            return source;			
		}

		public int PageCount(int itemsPerPage) {
			return this.PageCount(this.hits.Length(), itemsPerPage);
		}

		#endregion
	}
}
