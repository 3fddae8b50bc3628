/*
 * Pages the remote library's playlists by copying just the current page's playlists into a new
 * array. Custom paging tells the PagedDataSource the total count. Each copied playlist's name is
 * also written to the diagnostic trace.
 */
using System.Web.UI.WebControls;

using PlayerPalPlugin;
using PlayerPalPlugin.RemoteAccess;


namespace CalraNix.PlayerPal.Skinning.Data
{
    public class PlaylistListPagedDataProvider : BasePagedDataProvider, IPagedDataProvider
    {
        public PlaylistListPagedDataProvider()
        {
        }

        public PagedDataSource GetPagedData(int page, int itemsPerPage)
        {
            // The playlist array is read here and again in PageCount, so each call sees the
            // library as it is at that moment.
            IPlaylist[] playlists = RemoteLibrary.Instance.Playlists;

            int startIndex = CalculateStartIndex(page, itemsPerPage);
            int endIndex = CalculateEndIndex(page, itemsPerPage, playlists.Length);

            // The size comes from the inclusive bounds: bounds 10 and 19 give 10 slots.
            IPlaylist[] pagePlaylists = new IPlaylist[endIndex - startIndex + 1];
            int j = 0;
            for (int i = startIndex; i <= endIndex; i++)
            {
                IPlaylist playlist = playlists[i];
                System.Diagnostics.Trace.WriteLine(playlist.Name);
                pagePlaylists[j] = playlist;
                j++;
            }

            PagedDataSource pagedData = new PagedDataSource();

            pagedData.AllowPaging = true;
            pagedData.AllowCustomPaging = true;
            // VirtualCount is the total number of playlists, while DataSource holds only this page.
            pagedData.VirtualCount = playlists.Length;
            pagedData.PageSize = itemsPerPage;
            pagedData.DataSource = pagePlaylists;

            return pagedData;
        }

        public int PageCount(int itemsPerPage)
        {
            return PageCount(RemoteLibrary.Instance.Playlists.Length, itemsPerPage);
        }

    }
}
