/*
 * Image button holding an on/off state that each click flips. Before rendering, it picks the on or
 * off image from the user's skin. Subclasses override IsOn to tie the state to something else,
 * such as a player setting or a control's visibility.
 */
using System;
using System.Web;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace CalraNix.PlayerPal.Skinning
{
	public class ToggleButton : ImageButton
	{
		public ToggleButton()
		{
		}

		public virtual bool IsOn
		{
			get{return _IsOn;}
			set{_IsOn = value;}
		}

        
		protected override void OnClick(System.Web.UI.ImageClickEventArgs e)
		{
			base.OnClick(e);

			// A click replayed by refreshing the page would otherwise flip the state a second
			// time. Only pages deriving from BasePage can detect this.
			if((this.Page as BasePage)!= null && (this.Page as BasePage).IsPageRefresh) {
				// ignore this click as it was caused by a page refresh
				return;
			}

			IsOn = !IsOn;
		}

		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);
			string imageUrl = (IsOn) ? OnImageUrl : OffImageUrl;

			this.ImageUrl = PlayerPalUser.Settings.Skin.ResolveUrl(this.Page, imageUrl);
		}

		/// <summary>
		/// The base state is a plain field, not ViewState, so it starts false on every request
		/// unless a subclass overrides IsOn.
		/// </summary>
		private bool _IsOn;

		private string _OnImageUrl;
		private string _OffImageUrl;


		public virtual string OnImageUrl
		{
			get{return _OnImageUrl;}
			set{_OnImageUrl = value;}
		}

		public virtual string OffImageUrl
		{
			get{return _OffImageUrl;}
			set{_OffImageUrl = value;}
		}
	}
}
