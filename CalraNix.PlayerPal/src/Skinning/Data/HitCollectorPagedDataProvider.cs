/*
 * Pages the table of unique field values gathered by a hit collector, sorting it through a
 * DataView and exposing one page through a PagedDataSource.
 */
using System;
using System.Web.UI.WebControls;
using System.Web.UI;
using Lucene.Net.Search;
using Lucene.Net.Index;
using PlayerPalPlugin.Search;
using System.Data;

namespace CalraNix.PlayerPal.Skinning.Data
{
	public class HitCollectorPagedDataProvider : BasePagedDataProvider, IPagedDataProvider
	{
		public PlayerPalPlugin.Search.UniqueDocumentValueHitCollector _Collector;
		public string _Sort;

		public HitCollectorPagedDataProvider(PlayerPalPlugin.Search.UniqueDocumentValueHitCollector collector, string sort)
		{
			_Collector = collector;
			_Sort = sort;
		}

		public PagedDataSource GetPagedData(int page, int itemsPerPage)
		{
			// Null signals that there is nothing to show, covering both a missing collector and
			// zero rows.
			if (_Collector == null || _Collector.UniqueValues.Rows.Count <= 0)
			{
				return null;
			}
			if (StringUtils.IsNullOrEmpty(_Sort))
			{
				// The default sort assumes the table has a column named value.
				_Sort = "value ASC";
			}
			PagedDataSource pagedData = new PagedDataSource();
			
			pagedData.AllowPaging = true;
			pagedData.PageSize = itemsPerPage;

			DataView view = new DataView(_Collector.UniqueValues);
			view.Sort = _Sort;
			pagedData.DataSource = view;
			// Callers count pages from 1 and PagedDataSource counts from 0, so page 1 maps to
			// index 0.
			pagedData.CurrentPageIndex = page - 1;
			return pagedData;
		}

		public int PageCount(int itemsPerPage)
		{
			return PageCount(_Collector.UniqueValues.Rows.Count, itemsPerPage);
		}
	}
}
