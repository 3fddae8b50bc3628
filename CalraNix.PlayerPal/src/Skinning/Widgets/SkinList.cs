/*
 * SkinList is a drop-down of skin names: picking one saves it to the user's settings and reloads
 * the default view. The repeat and mute toggles map IsOn straight onto the player's settings.
 */
using System;
using PlayerPalPlugin.RemoteAccess;

namespace CalraNix.PlayerPal.Skinning.Widgets
{
	public class SkinList : System.Web.UI.WebControls.DropDownList
	{
		public SkinList()
		{
		}
		
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad (e);
			AutoPostBack = true;
			// Filled only on the first request, with the user's current skin selected.
			if (!Page.IsPostBack)
			{
				DataSource = Skin.GetSkinNames();
				DataBind();
				SelectedValue = PlayerPalUser.Settings.Skin.Name;
			}
		}
		
		
		protected override void OnSelectedIndexChanged (EventArgs e)
		{
			base.OnSelectedIndexChanged (e);
			PlayerPalUser.Settings.Skin = new Skin(this.SelectedValue);
			// The redirect reloads the page so the new skin's views are used.
			BasePage.DoMetaRedirect("default.aspx?view=DefaultView", System.Web.HttpContext.Current.Response);
		}

	}

	public class RepeatToggleButton :ToggleButton
	{
		public RepeatToggleButton()
		{
		}

		public override bool IsOn
		{
			get { return RemotePlayer.Instance.Settings.Repeat; }
			set { RemotePlayer.Instance.Settings.Repeat = value; }
		}
	}

	public class MuteToggleButton :ToggleButton
	{
		public MuteToggleButton()
		{
		}

		public override bool IsOn
		{
			get { return RemotePlayer.Instance.Settings.Mute; }
			set { RemotePlayer.Instance.Settings.Mute = value; }
		}
	}

}
