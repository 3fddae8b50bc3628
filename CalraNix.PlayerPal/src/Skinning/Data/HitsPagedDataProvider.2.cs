/*
 * Turns one page of Lucene search hits into a DataTable of string field values and hands it to a
 * PagedDataSource set for custom paging. Only the documents between the page's start and end index
 * are loaded. VirtualCount carries the full hit count so pagers still offer every page.
 */
using System.Data;
using System.Web.UI.WebControls;

using Lucene.Net;
using Lucene.Net.Search;
using Lucene.Net.Documents;

namespace CalraNix.PlayerPal.Skinning.Data
{
    public class HitsPagedDataProvider : BasePagedDataProvider, IPagedDataProvider
    {
        private readonly Lucene.Net.Search.Hits hits;
        public HitsPagedDataProvider(Lucene.Net.Search.Hits hits)
        {
            this.hits = hits;
        }

        public  PagedDataSource GetPagedData(int page, int itemsPerPage)
        {
            // Null or empty hits give null; this check also keeps hits.Doc(0) below from running
            // on an empty result.
            if (hits == null || hits.Length() <= 0)
                return null;

            int startIndex = CalculateStartIndex(page, itemsPerPage);
            int endIndex = CalculateEndIndex(page, itemsPerPage, hits.Length());

            // The columns come from the first hit's fields; a later hit with a field the first
            // lacks adds its column as it is copied.
            DataTable dt = new DataTable("hits");
            foreach (Field f in hits.Doc(0).fields)
            {
                dt.Columns.Add(f.Name());
            }

            // The end index is inclusive, so the loop copies endIndex - startIndex + 1 documents.
            for (int i=startIndex; i<=endIndex; i++)
            {
                DataRow dr = dt.NewRow();
                foreach (Field f in hits.Doc(i).fields)
                {
                if (!dt.Columns.Contains(f.Name())) dt.Columns.Add(f.Name());
                // If a document holds two fields with one name, the later value overwrites the
                // earlier one in the row.
                dr[f.Name()] = f.StringValue();
                }
                dt.Rows.Add(dr);
            }

            PagedDataSource pagedData = new PagedDataSource();

            pagedData.AllowPaging = true;
            // CurrentPageIndex is left at its default here, because with custom paging the table
            // already holds only this page.
            pagedData.AllowCustomPaging = true;
            pagedData.VirtualCount = hits.Length();
            pagedData.PageSize = itemsPerPage;
            pagedData.DataSource = dt.DefaultView;

            return pagedData;
        }

        public int PageCount(int itemsPerPage)
        {
            return PageCount(hits.Length(), itemsPerPage);
        }

    }
}
