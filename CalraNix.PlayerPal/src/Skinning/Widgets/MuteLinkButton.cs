/*
 * A link button whose text, set at pre-render, shows the remote player's mute setting; its click
 * flips that setting, as the shuffle link does.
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
			RemotePlayer.Instance.Settings.Mute = !RemotePlayer.Instance.Settings.Mute;
		}

		protected override void OnPreRender(EventArgs e) {
			base.OnPreRender (e);
			this.Text = RemotePlayer.Instance.Settings.Mute ? "Mute is on" : "Mute is off";
		}
	}
}
