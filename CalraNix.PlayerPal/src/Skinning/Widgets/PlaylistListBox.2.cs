/*
 * A post-back list box bound on every load, post-backs included, to the library's playlists, using
 * each playlist's Name as both text and value; selecting one makes it the remote player's current
 * playlist.
 */
using System;
using System.Web;
using System.Web.UI;
using CalraNix.PlayerPal.Skinning;
using PlayerPalPlugin;
using PlayerPalPlugin.RemoteAccess;

namespace CalraNix.PlayerPal.Skinning.Widgets
{
	public class PlaylistListBox : System.Web.UI.WebControls.ListBox
	{
		public PlaylistListBox()
		{
		}

		override protected void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			this.AutoPostBack = true;

			Object[] playlists = RemoteLibrary.Instance.Playlists;
			this.DataTextField = "Name";
			this.DataValueField = "Name";
			this.DataSource = playlists;
			this.DataBind();

		}

		override protected void OnSelectedIndexChanged(EventArgs e)
		{
			RemotePlayer.Instance.CurrentPlaylist = RemoteLibrary.Instance.PlaylistNamed(this.SelectedValue);
		}
	}
}
