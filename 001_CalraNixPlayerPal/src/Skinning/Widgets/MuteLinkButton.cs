/*
 * A link button whose text, set at pre-render, shows the remote player's mute setting; its click
 * does nothing beyond the base link button.
 */
using System;
using System.Web;
using PlayerPalPlugin.RemoteAccess;

namespace CalraNix.PlayerPal.Skinning.Widgets
{
	public class MuteLinkButton : System.Web.UI.WebControls.LinkButton
	{
		public MuteLinkButton()
		{
		}

		protected override void OnClick(EventArgs e) {
			base.OnClick (e);
		}

		protected override void OnPreRender(EventArgs e) {
			base.OnPreRender (e);
			this.Text = RemotePlayer.Instance.Settings.Mute ? "Mute is on" : "Mute is off";
		}
	}
}
