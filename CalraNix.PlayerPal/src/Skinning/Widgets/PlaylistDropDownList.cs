/*
 * A post-back drop-down of library playlist names that makes the chosen playlist the remote
 * player's current one and, with AutoPlay set, starts playback. The list is filled only on the
 * first request and kept in view state afterwards.
 */
using System;
using System.Web;
using System.Web.UI;
using CalraNix.PlayerPal.Skinning;
using PlayerPalPlugin;
using PlayerPalPlugin.RemoteAccess;


namespace CalraNix.PlayerPal.Skinning.Widgets
{

	public class PlaylistDropDownList : System.Web.UI.WebControls.DropDownList
	{

		public PlaylistDropDownList()
		{
		}

		private string _NoSelectionText = String.Empty;
		public string NoSelectionText
		{
			get {	return _NoSelectionText;			}
			set	{ _NoSelectionText = value;	}
		}

		bool _AutoPlay = false;
		public bool AutoPlay
		{
			get {	return _AutoPlay;			}
			set	{ _AutoPlay = value;	}
		}


		override protected void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			this.AutoPostBack = true;
			this.EnableViewState = true;
			if (!Page.IsPostBack)
			{
				IPlaylist[] playlists = RemoteLibrary.Instance.Playlists;
				// Walking backwards while inserting at 0 leaves the items in library order; a
				// playlist whose name cannot be read is skipped.
				for (int i = playlists.Length - 1; i >=0 ; i --) 
				{
					try
					{
						string playlistName = playlists[i].Name;
						this.Items.Insert(0, new System.Web.UI.WebControls.ListItem(playlistName, playlistName));
					}
					catch{}
				}
				if (_NoSelectionText != String.Empty)
				{
					// Inserting a plain string makes it both text and value, which lets the check
					// in the change handler recognise the placeholder.
					this.Items.Insert(0, _NoSelectionText);
				}
			}

		}

		override protected void OnSelectedIndexChanged(EventArgs e)
		{
			// Choosing the placeholder changes nothing.
			if (this.SelectedValue == _NoSelectionText)
				return;
			RemotePlayer.Instance.CurrentPlaylist = RemoteLibrary.Instance.PlaylistNamed(SelectedValue);
			if (this.AutoPlay)
				RemotePlayer.Instance.Controls.Play();
		}
   
	}
}
