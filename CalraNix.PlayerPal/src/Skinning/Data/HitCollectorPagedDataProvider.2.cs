/*
 * Pages the distinct field values gathered by a UniqueDocumentValueHitCollector. The whole
 * UniqueValues table is wrapped in a sorted DataView, and the PagedDataSource does the paging
 * itself, so page selects a slice of the full view. Once _Sort is defaulted, the default is stored
 * back into the field.
 */
using System;

using System.Data;
using System.Web.UI.WebControls;

using Lucene.Net;
using Lucene.Net.Analysis;
using Lucene.Net.Documents;
using Lucene.Net.Index;
using Lucene.Net.QueryParsers;
using Lucene.Net.Search;
using Lucene.Net.Store; 

using HandyObjects.Query;
using HandyObjects.Utils;

using PlayerPalPlugin;
using PlayerPalPlugin.Logic;
using PlayerPalPlugin.Search;
using PlayerPalPlugin.RemoteAccess;

namespace CalraNix.PlayerPal.Skinning.Data
{
    public class HitCollectorPagedDataProvider : BasePagedDataProvider, IPagedDataProvider
    {
        public UniqueDocumentValueHitCollector _Collector;
        public string _Sort;

        public HitCollectorPagedDataProvider(UniqueDocumentValueHitCollector collector, string sort)
        {
            _Collector = collector;
            _Sort = sort;
        }
        
        public PagedDataSource GetPagedData(int page, int itemsPerPage)
        {
            // With no collector or no rows the result is null, so callers must handle a null data
            // source.
            if (_Collector == null || _Collector.UniqueValues.Rows.Count <= 0)
                return null;

            // An empty sort falls back to the value column, ascending, written in DataView sort
            // syntax.
            if (StringUtils.IsNullOrEmpty(_Sort))
                _Sort = "value ASC";

            PagedDataSource pagedData = new PagedDataSource();

            pagedData.AllowPaging = true;
            pagedData.PageSize = itemsPerPage;
            DataView dv = new DataView(_Collector.UniqueValues);
            dv.Sort = _Sort;
            pagedData.DataSource = dv;
            // page is 1-based and CurrentPageIndex is 0-based: page 2 with 10 items per page shows
            // rows 10 to 19 of the sorted view.
            pagedData.CurrentPageIndex = page - 1;


            return pagedData;
        }

        /// <summary>
        /// Counts pages over every unique row, using the base class's page arithmetic.
        /// </summary>
        public int PageCount(int itemsPerPage)
        {
            return PageCount(_Collector.UniqueValues.Rows.Count, itemsPerPage);
        }

    }
}
