/*
 * An image button that pauses the remote player while it counts as playing and starts it
 * otherwise, then waits for the player to reach the requested state. Its image, picked at
 * pre-render, is the pause image while playing and the play image otherwise, both taken relative
 * to the skin folder.
 */
using System;
using System.Diagnostics;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using CalraNix.PlayerPal.Skinning;
using PlayerPalPlugin.RemoteAccess;
using PlayerPalPlugin;
using CalraNix.PlayerPal.UserControls;


namespace CalraNix.PlayerPal.Skinning.Widgets
{
	public class PlayButton : ImageButton
	{
		private string _PlayImageUrl;
		private string _PauseImageUrl;
		public PlayButton()
		{
		}

		override protected void OnPreRender(EventArgs e)
		{
			base.OnPreRender (e);
            
			// Unlike the skin's own resolver, this joins the skin folder and image name directly
			// and resolves the result against the page.
			ImageUrl = IsPlaying ? Page.ResolveUrl(PlayerPalUser.Settings.Skin.Folder + PauseImageUrl) : Page.ResolveUrl(PlayerPalUser.Settings.Skin.Folder + PlayImageUrl);
		}

		override protected void OnClick(ImageClickEventArgs e)
		{
			base.OnClick(e);
			Monitor monitor = new Monitor();
			System.Diagnostics.Trace.WriteLine(RemotePlayer.Instance.PlayState);
			if (IsPlaying)
			{
				RemotePlayer.Instance.Controls.Pause();
				// Holds the request until the player reports Paused, with a limit of 3, so the
				// pre-render image check is more likely to see the new state.
				monitor.SleepUntilStateIs(PlayState.Paused, 3);
			}
			else
			{
				RemotePlayer.Instance.Controls.Play();
				monitor.SleepUntilStateIs(PlayState.Playing, 3);
			}
		}

		/// <summary>
		/// Transitional states such as buffering, connecting or scanning count as playing, so a
		/// click during them sends Pause.
		/// </summary>
		private bool IsPlaying
		{
			get 
			{
				PlayState playingState = RemotePlayer.Instance.PlayState;
				switch (playingState)
				{
					case PlayState.Playing:
					case PlayState.Buffering:
					case PlayState.Connecting:
					case PlayState.ReadyToPlay:
					case PlayState.WaitForConnect:
					case PlayState.WaitingForBuffering:
					case PlayState.Scanning:
						return true;
					default:
						return false;
				}
			}
		}
		public string PlayImageUrl
		{
			get {	return _PlayImageUrl;			}
			set	{ _PlayImageUrl = value;	}
		}
      
		public string PauseImageUrl
		{
			get {	return _PauseImageUrl;			}
			set	{ _PauseImageUrl = value;	}
		}
	}
}
