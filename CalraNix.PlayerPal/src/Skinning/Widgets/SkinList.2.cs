/*
 * A post-back drop-down of skin names, filled and set to the user's current skin only on the first
 * request; choosing another skin stores it in the user's settings and sends a meta redirect to the
 * default view.
 */
using System;
using CalraNix.PlayerPal.Skinning;
using PlayerPalPlugin.RemoteAccess;
using System.Web; 

namespace CalraNix.PlayerPal.Skinning.Widgets
{
	public class SkinList : System.Web.UI.WebControls.DropDownList
	{
		public SkinList()
		{
		}

		override protected void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			AutoPostBack = true;
			if (!Page.IsPostBack)
			{
				this.DataSource = Skin.GetSkinNames();
				DataBind();
				SelectedValue = PlayerPalUser.Settings.Skin.Name;
			}
		}

		override protected void OnSelectedIndexChanged(EventArgs e)
		{
			base.OnSelectedIndexChanged (e);
			PlayerPalUser.Settings.Skin = new Skin(this.SelectedValue);
			BasePage.DoMetaRedirect("default.aspx?view=DefaultView", HttpContext.Current.Response);
		}
	}
}
