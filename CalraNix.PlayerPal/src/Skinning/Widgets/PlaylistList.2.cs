/*
 * A paginated list of the library's playlists, supplied by a PlaylistListPagedDataProvider and
 * rebound at every pre-render.
 */
using System;
using CalraNix.PlayerPal.Skinning.Data;
using PlayerPalPlugin.RemoteAccess;

namespace CalraNix.PlayerPal.Skinning.Widgets
{
	public class PlaylistList : PaginatedDataList
	{
		public PlaylistList()
		{
		}

		override protected void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);
			this.DataBind();
		}
	

		public override IPagedDataProvider GetPagedDataProvider()
		{
			return new PlaylistListPagedDataProvider();
		}
      
	}
}
