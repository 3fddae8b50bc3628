/*
 * A link button whose text reports whether the remote player's mute setting is on; its click only
 * runs the base handling and does not change mute.
 */
using System;
using System.Web.UI.WebControls;
using CalraNix.PlayerPal.Skinning.Widgets;
using PlayerPalPlugin.RemoteAccess;

namespace CalraNix.PlayerPal.Skinning.Widgets
{
	public class MuteLinkButton : LinkButton
	{
		public MuteLinkButton()
		{
		}

		override protected void OnClick(EventArgs e)
		{
			base.OnClick (e);
		}
      
		override protected void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);
			this.Text = RemotePlayer.Instance.Settings.Mute ? "Mute is on" : "Mute is off";
		}
	}
}
