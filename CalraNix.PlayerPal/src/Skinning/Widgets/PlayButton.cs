/*
 * Image button that shows a pause image while the remote player is in any active state and a play
 * image otherwise. A click toggles playback, and the request waits on a Monitor until the player
 * reports the new state. Both images come from the current user's skin folder.
 */
using System;
using PlayerPalPlugin.RemoteAccess;
using PlayerPalPlugin;
using CalraNix.PlayerPal.UserControls;

namespace CalraNix.PlayerPal.Skinning.Widgets
{
	public class PlayButton : System.Web.UI.WebControls.ImageButton
	{
		public PlayButton()
		{
		}

		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);

			// The skin folder and the image path are joined by plain concatenation before
			// Page.ResolveUrl, so any separator between them must already be in one of the two
			// strings.
			ImageUrl = (IsPlaying) ?
				this.Page.ResolveUrl(PlayerPalUser.Settings.Skin.Folder + PauseImageUrl) :
				this.Page.ResolveUrl(PlayerPalUser.Settings.Skin.Folder + PlayImageUrl);
		}

		protected override void OnClick(System.Web.UI.ImageClickEventArgs e)
		{
			base.OnClick(e);

				Monitor m = new Monitor();

				// The states that IsPlaying shows as active, with the pause image, lead to Pause;
				// every other state leads to Play.
				if(IsPlaying)
				{
					RemotePlayer.Instance.Controls.Pause();
					// The wait comes before rendering because OnPreRender runs after this click
					// handler and reads the state again to pick the image.
					m.SleepUntilStateIs(PlayState.Paused, 3);
				}
				else
				{
					RemotePlayer.Instance.Controls.Play();
					m.SleepUntilStateIs(PlayState.Playing, 3);
				}
		}

		private bool IsPlaying
		{
			get
			{
				// Transitional states count as playing, so the pause image is shown while the
				// player is buffering, connecting, opening or scanning.
				switch(RemotePlayer.Instance.PlayState)
				{
					case PlayState.Playing:
					case PlayState.Buffering:
					case PlayState.Reconnecting:
					case PlayState.Transitioning:
					case PlayState.Waiting:
					case PlayState.ScanForward:
					case PlayState.ScanReverse:
						return true;
					default:
						return false;
				}
			}
		}

		private string _PlayImageUrl;
		public string PlayImageUrl
		{
			get{ return _PlayImageUrl;}
			set{ _PlayImageUrl = value;}
		}
		private string _PauseImageUrl;
		public string PauseImageUrl
		{
			get{ return _PauseImageUrl;}
			set{ _PauseImageUrl = value;}
		}
	}
}
