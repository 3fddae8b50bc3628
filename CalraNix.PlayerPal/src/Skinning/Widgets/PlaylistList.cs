/*
 * Paged list of playlists that takes its data from a PlaylistListPagedDataProvider. It binds
 * itself on every PreRender, so each request, postbacks included, shows current data.
 */
using System;
using CalraNix.PlayerPal.Skinning.Data;

namespace CalraNix.PlayerPal.Skinning.Widgets
{
    public class PlaylistList : PaginatedDataList
    {
        public PlaylistList()
        {
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            DataBind();
        }

        public override IPagedDataProvider GetPagedDataProvider()
        {
            return new PlaylistListPagedDataProvider();
        }
    }
}
