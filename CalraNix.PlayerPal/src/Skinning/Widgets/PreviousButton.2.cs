/*
 * An image button that asks the remote player for the previous track when clicked. Its image is
 * SkinImageUrl, kept in view state and resolved against the user's current skin during load.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using CalraNix.PlayerPal.Skinning;
using PlayerPalPlugin.RemoteAccess;


namespace CalraNix.PlayerPal.Skinning.Widgets
{
	public class PreviousButton : ImageButton
	{
		public PreviousButton()
		{
		}
      
		public string SkinImageUrl 
		{
			get {
				if (ViewState["SkinImageUrl"] != null)
				{
					return (string)ViewState["SkinImageUrl"];
				}
				else
				{
					// An unset value yields an empty string, which is still passed to the skin's
					// resolver.
					return String.Empty;
				}
			}
			set {
				ViewState["SkinImageUrl"] = value;
			}
		}
      
		override protected void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			ImageUrl = PlayerPalUser.Settings.Skin.ResolveUrl(Page, SkinImageUrl);

		}
      
		override protected void OnClick(ImageClickEventArgs e)
		{
			base.OnClick(e);
			RemotePlayer.Instance.Controls.Previous();
		}
	}
}
