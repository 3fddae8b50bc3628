/*
 * Repeater that binds at PreRender to the player's current track, rendering one item, or no items
 * when nothing is playing.
 */
using System;
using System.Collections;
using PlayerPalPlugin;
using PlayerPalPlugin.RemoteAccess;

namespace CalraNix.PlayerPal.Skinning.Widgets
{
	public class CurrentTrack : System.Web.UI.WebControls.Repeater
	{
		public CurrentTrack()
		{
			
		}


		protected override void OnPreRender (EventArgs e)
		{
			base.OnPreRender (e);
			
			ITrack currentTrack = RemotePlayer.Instance.CurrentTrack;
			if (currentTrack != null)
			{
				ArrayList al = new ArrayList(1);
				al.Add(RemotePlayer.Instance.CurrentTrack);
				this.DataSource = al;
				DataBind();
			}
			else
			{
				DataSource = null;
				DataBind();
			}
		}
	}
}
