/*
 * A link button whose text is Format filled with the current playlist's track count, Format
 * defaulting to "Playlist ({0})".
 */
using System;
using System.Web;
using System.Web.UI;
using CalraNix.PlayerPal.Skinning;
using PlayerPalPlugin;
using PlayerPalPlugin.RemoteAccess;

namespace CalraNix.PlayerPal.Skinning.Widgets
{
	public class PlaylistSummaryLinkButton : System.Web.UI.WebControls.LinkButton
	{
		public PlaylistSummaryLinkButton()
		{
		}

		string _Format = String.Empty;
		public string Format
		{
			get
			{
				return _Format;
			}
			set
			{
				_Format = value;
			}
		}


		override protected void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);
			if (Format == String.Empty)
				Format = "Playlist ({0})";

			int count = 0;

			try
			{
				// Locking on a null playlist throws; the empty catch then leaves the count at 0,
				// as for any other failure here.
				lock (PlayerPalPlugin.RemoteAccess.RemotePlayer.Instance.CurrentPlaylist)
				{
					count = PlayerPalPlugin.RemoteAccess.RemotePlayer.Instance.CurrentPlaylist.Count;
				}
			}
			catch{}

			this.Text = String.Format(Format, count);
		}
	}
}
