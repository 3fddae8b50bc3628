/*
 * A paginated list of a playlist's tracks: the remote player's current playlist when PlaylistName
 * is "current" in any letter case, otherwise the library playlist of that name. Before rendering
 * it highlights the playing track when that track lies on the shown page, then rebinds.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using CalraNix.PlayerPal.Skinning;
using CalraNix.PlayerPal.Skinning.Data;
using CalraNix.PlayerPal.Skinning.Widgets;
using PlayerPalPlugin;
using PlayerPalPlugin.RemoteAccess;

namespace CalraNix.PlayerPal.Skinning.Widgets
{
	public class Playlist : PaginatedDataList
	{
		/// <summary>
		/// Default constructor
		/// </summary>
		public Playlist()
		{
		}

		private string _PlaylistName = string.Empty;

		public string PlaylistName
		{
			get
			{
				return _PlaylistName;
			}
			set
			{
				_PlaylistName = value;
			}
		}
      
		override protected void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);
			if (RemotePlayer.Instance.CurrentTrack != null)
			{
				int currentPlayingTrack = RemotePlayer.Instance.CurrentTrack.PlayOrderIndex;
				// On the first request the pager is not consulted and page 1 is assumed.
				int currentPage = Page.IsPostBack ? Pager.CurrentPage : 1;
				// With 10 items per page and track index 23: 23 / 10 = 2 equals page 3 minus 1, so
				// row 23 % 10 = 3 is selected.
				if((currentPlayingTrack / this.ItemsPerPage) == (currentPage - 1))
				{
					this.SelectedIndex = currentPlayingTrack % this.ItemsPerPage;
				}
				else
				{
					// The playing track is on another page, so no row is highlighted; with no
					// current track the selection is left as it was.
					this.SelectedIndex = -1;
				}
			}
			InnerDataBind();
		}
      
		public override IPagedDataProvider GetPagedDataProvider()
		{
			return new PlaylistPagedDataProvider(GetPlaylist());
		}
      

		private IPlaylist GetPlaylist()
		{
			if (this.PlaylistName.ToLower()=="current")
			{
				return RemotePlayer.Instance.CurrentPlaylist;
			}
			else
			{
				return RemoteLibrary.Instance.PlaylistNamed(this.PlaylistName);
			}
		}
	}
}
