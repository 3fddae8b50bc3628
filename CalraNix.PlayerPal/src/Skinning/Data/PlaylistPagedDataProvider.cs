using System;

using System.Web.UI.WebControls;
using System.Collections;

using PlayerPalPlugin;

namespace CalraNix.PlayerPal.Skinning.Data
{
    /// <summary>
    /// Pages over the tracks of one playlist, copying only the current page's tracks and using
    /// custom paging.
    /// </summary>
    public class PlaylistPagedDataProvider : BasePagedDataProvider, IPagedDataProvider
    {
        private readonly IPlaylist playlist;

        public PlaylistPagedDataProvider(IPlaylist playlist)
        {
            this.playlist = playlist;
        }

        public PagedDataSource GetPagedData(int page, int itemsPerPage)
        {
            //Validate the input parameters

            //If the page index is too high we throw an ArgumentException exception. 

            if (page > GetPageCount(playlist, itemsPerPage))
                throw new ArgumentException("pageIndex is too high");

            //If all validation passes we build a collection that will store the items 
            //that should be visible on the page.
            int startIndex = CalculateStartIndex(page, itemsPerPage);
            // The end index is inclusive, so the loop below uses <= and copies endIndex -
            // startIndex + 1 tracks.
            int endIndex = CalculateEndIndex(page, itemsPerPage, playlist.Count);

            // Capacity is only a hint; the last page may hold fewer items.
            ArrayList results = new ArrayList(itemsPerPage);

            for (int i = startIndex; i <= endIndex; i++)
            {
                results.Add(playlist[i]);
            }

            //We are then using the PagedDataSource (defined in the 
            //System.Web.UI.WebControls namespace) to produce custom paging. 
            //This is done by setting the AllowPaging property to true, thereby enabling paging, 
            //and setting the VirtualCount property to the total number of items in the datasource. 
            //The paging is custom (i.e. that the PagedDataSource does not implement the paging for us)
            //since we set the AllowCustomPaging property to true. Using custom paging is paramount 
            //when we work with large datasets, since we only retrieve the items that should be visible
            //on the page.

            PagedDataSource pagedData = new PagedDataSource();

            pagedData.AllowPaging = true;
            pagedData.AllowCustomPaging = true;
            // VirtualCount is the whole playlist length so the pager can show all pages, while
            // DataSource holds only this page.
            pagedData.VirtualCount = playlist.Count;
            pagedData.PageSize = itemsPerPage;
            pagedData.DataSource = results;

            //The PagedDataSource class needs to know which page is shown, so 
            //we need to set the CurrentPageIndex property, which is 0-based while page is 1-based. 
            pagedData.CurrentPageIndex = page - 1;

            return pagedData;
        }

        /// <summary>
        /// Locks the playlist so its count is read under the same lock other code may take on it; a
        /// null playlist has no pages.
        /// </summary>
        public int PageCount(int itemsPerPage)
        {
            if (playlist != null)
            {
                lock(playlist)
                {
                    return PageCount(playlist.Count, itemsPerPage);
                }
            }

            return 0;
        }

        /// <summary>
        /// The maximum number of the page (i.e. the total page count) can be calculated by dividing the 
        /// number of items in the collection by itemsPerPage. 
        /// </summary>
        /// <param name="playlist"></param>
        /// <param name="trackCountPerPage"></param>
        /// <returns></returns>
        public static int GetPageCount(IPlaylist playlist, int trackCountPerPage)
        {
            if (playlist != null)
            {
                // A trackCountPerPage of zero throws DivideByZeroException here.
                int pageCount = ((playlist.Count) / (trackCountPerPage));
                if ((playlist.Count) % (trackCountPerPage) > 0)
                    pageCount++;

                return pageCount;
            }

            return 0;
        }

    }

}
