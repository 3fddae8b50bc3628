using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using PlayerPalPlugin;

namespace CalraNix.PlayerPal.Skinning.Widgets
{
	/// <summary>
	/// Composite control that shows a warning stored under ErrorInfoKey in the current request's
	/// Items, with an email link about it. It shows nothing when no warning is stored.
	/// </summary>
	public class ErrorDisplay : CompositeControl
	{
		private Label _MessageLabel;
		public ErrorDisplay()
		{
			
		}

		protected override void CreateChildControls()
		{
			base.CreateChildControls ();
			this._MessageLabel = new Label();
			_MessageLabel.ID = "_message";
			Controls.Add(_MessageLabel);
		}
		
		protected override void OnPreRender (EventArgs e)
		{
			base.OnPreRender (e);
			// Items lasts one request, so a warning shows only on the request that stored it.
			if (System.Web.HttpContext.Current.Items.Contains(ContextCacheKeys.ErrorInfoKey))
			{
				// The stored item must be a WarningException, or the cast throws.
				WarningException warning = (WarningException)System.Web.HttpContext.Current.Items[ContextCacheKeys.ErrorInfoKey];
				// The label text is emitted as markup, so the message is HTML-encoded like the mail
				// subject.
				string contactLink = "<a href=\"mailto:support@mail.example?subject=" + System.Web.HttpContext.Current.Server.HtmlEncode("About the warning " + warning.Message) + "\">Email PlayerPal about this.</a>";
				_MessageLabel.Text = "<br><br>" + System.Web.HttpContext.Current.Server.HtmlEncode(warning.Message) + "<br>"+ contactLink  + "<br><br>";
					
			}	
			else
			{
				_MessageLabel.Text = "";
			}
		}
	}
}
