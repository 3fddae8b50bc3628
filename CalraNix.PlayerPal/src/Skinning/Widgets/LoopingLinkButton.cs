/*
 * Link button that shows whether the remote player's repeat setting is on and flips it on each
 * click. PreRender runs after the click event, so the text shows the new state.
 */
using System;
using PlayerPalPlugin.RemoteAccess;
using System.Web.UI.WebControls;

namespace CalraNix.PlayerPal.Skinning.Widgets
{
	public class LoopingLinkButton : LinkButton
	{
		public LoopingLinkButton()
		{}

		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);

			base.Text = PlayerPalPlugin.RemoteAccess.RemotePlayer.Instance.Settings.Repeat ? 
				"Repeat is on" : "Repeat is off";
		}

		protected override void OnClick(EventArgs e)
		{
			base.OnClick (e);

			PlayerPalPlugin.RemoteAccess.RemotePlayer.Instance.Settings.Repeat =
				!PlayerPalPlugin.RemoteAccess.RemotePlayer.Instance.Settings.Repeat;
		}
	}
}
