/*
 * An image button that flips a boolean when clicked and shows one of two skin images for that
 * state. A click that the hosting BasePage reports as a page refresh leaves the state unchanged.
 * Subclasses override IsOn to tie the state to something other than the local field.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace CalraNix.PlayerPal.Skinning
{
	public class ToggleButton : ImageButton
	{
		private bool _IsOn = false;
		private string _OnImageUrl;
		private string _OffImageUrl;

		public ToggleButton()
		{
		}

		public virtual bool IsOn 
		{
			get {
				return _IsOn;
			}
			set {
				this._IsOn = value;
			}
		}

		override protected void OnClick(ImageClickEventArgs e)
		{
			base.OnClick (e);
			// A refresh re-posts the previous click, so toggling again would undo it; pages not
			// derived from BasePage always toggle.
			CalraNix.PlayerPal.Skinning.BasePage basePage = this.Page as BasePage;
			if (basePage != null && basePage.IsPageRefresh)
				return;
			this.IsOn = !this.IsOn;
		}

		public virtual string OnImageUrl
		{
			get {  return _OnImageUrl;	}
			set{	_OnImageUrl = value; }
		}

		public virtual string OffImageUrl
		{
			get {  return _OffImageUrl;	}
			set{	_OffImageUrl = value; }
		}
      
		override protected void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);
			// Runs after any click handling, so the image reflects the state the click just set.
			string url = this.IsOn ? OnImageUrl: OffImageUrl;
			this.ImageUrl = PlayerPalUser.Settings.Skin.ResolveUrl(this.Page, url);
		}
	}
}
