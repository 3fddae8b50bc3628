/*
 * A link button that flips the remote player's shuffle setting when clicked and labels itself with
 * the setting's state at pre-render, after the click, so the text shows the new value.
 */
using System;
using System.Web.UI.WebControls;
using CalraNix.PlayerPal.Skinning.Widgets;
using PlayerPalPlugin.RemoteAccess;

namespace CalraNix.PlayerPal.Skinning.Widgets
{
	public class ShuffleLinkButton : LinkButton
	{
		public ShuffleLinkButton()
		{
		}

		override protected void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);
			this.Text = RemotePlayer.Instance.Settings.Shuffle ? "Shuffle is on" : "Shuffle is off";
		}

		override protected void OnClick(EventArgs e)
		{
			base.OnClick(e);
         
			RemotePlayer.Instance.Settings.Shuffle = !RemotePlayer.Instance.Settings.Shuffle;
		}

	}
}
