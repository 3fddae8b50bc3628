using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;


using CalraNix.PlayerPal;



namespace CalraNix.PlayerPal
{
	public class Reset : BasePage
	{
		private void Page_Load(object sender, System.EventArgs e)
		{

			// Clear the cookies and all settings
			CalraNix.PlayerPal.Settings.CookieSettings.ClearAll();

			
			BasePage.DoMetaRedirect("_settings.aspx", Response);

		}




		protected override void Render(HtmlTextWriter writer)
		{
			base.Render (writer);
	
		}


		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
