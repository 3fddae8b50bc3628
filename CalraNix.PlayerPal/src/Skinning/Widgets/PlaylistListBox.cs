/*
 * A list box of the remote library's playlists. On every load it binds the playlist objects by
 * their Name. Selecting one posts back at once and makes the playlist with that name the player's
 * current playlist.
 */
using System;
using System.Web.UI.WebControls;

namespace CalraNix.PlayerPal.Skinning.Widgets
{
    public class PlaylistListBox : ListBox
    {
        public PlaylistListBox()
        {
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            AutoPostBack = true;
            object[] playlists = PlayerPalPlugin.RemoteAccess.RemoteLibrary.Instance.Playlists;
            DataTextField = "Name";
            // Name is both the text and the value, so a selection is looked up again by name.
            DataValueField = "Name";
            DataSource = playlists;
            DataBind();
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            PlayerPalPlugin.RemoteAccess.RemotePlayer.Instance.CurrentPlaylist = PlayerPalPlugin.RemoteAccess.RemoteLibrary.Instance.PlaylistNamed(SelectedValue);
        }
    }
}
