/*
 * Link button whose text shows the track count of the remote player's current playlist. The
 * composite format string uses {0} for the count, and an empty format falls back to "Playlist
 * ({0})".
 */
using System;
using PlayerPalPlugin.RemoteAccess;
using PlayerPalPlugin;
using PlayerPalPlugin.Search;
using System.Web.UI.WebControls;

namespace CalraNix.PlayerPal.Skinning.Widgets
{
	public class PlaylistSummaryLinkButton : LinkButton
	{
		private string _Format = string.Empty;

		public PlaylistSummaryLinkButton()
		{}

		public string Format
		{
			get{return _Format;}
			set{_Format = value;}
		}

		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);

			if(Format == string.Empty)
			{
				Format = "Playlist ({0})";
			}

			int numTracks = 0;

			try
			{
				// The count is read under a lock on the playlist object. Any exception leaves the
				// count at 0, so the label reads, for example, "Playlist (0)" instead of failing
				// the page.
				lock (PlayerPalPlugin.RemoteAccess.RemotePlayer.Instance.CurrentPlaylist)
				{
					numTracks = PlayerPalPlugin.RemoteAccess.RemotePlayer.Instance.CurrentPlaylist.Count;
				}
			}
			catch
			{
				// if there's a multithreaded problem happily ignore it
			}
			base.Text = string.Format(Format, numTracks);
		}
	}
}
