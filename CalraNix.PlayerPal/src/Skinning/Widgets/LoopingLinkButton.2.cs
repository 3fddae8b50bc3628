/*
 * A link button that flips the remote player's Repeat setting on each click and shows the current
 * state as its text. OnClick runs during postback event handling, before OnPreRender, so the text
 * already reflects the new setting.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using PlayerPalPlugin;
using PlayerPalPlugin.RemoteAccess;
using PPP = PlayerPalPlugin;

namespace CalraNix.PlayerPal.Skinning.Widgets
{
	public class LoopingLinkButton : LinkButton {
		public LoopingLinkButton() : base () {}

		protected override void OnPreRender(EventArgs e) {
			base.OnPreRender(e);
			this.Text = RemotePlayer.Instance.Settings.Repeat ? "Repeat is on":"Repeat is off";
		}

		protected override void OnClick (EventArgs e) {
			base.OnClick(e);
			RemotePlayer.Instance.Settings.Repeat = ( RemotePlayer.Instance.Settings.Repeat ) ? false :true;
		}
	}
}
