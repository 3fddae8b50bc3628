/*
 * Writes a plain-text credit line and the executing assembly's version. The page derives from Page
 * rather than BasePage, so it needs neither a selected skin nor a built index.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Reflection;

namespace CalraNix.PlayerPal
{
	public class About : Page
	{
		private void Page_Load(object sender, System.EventArgs e)
		{
			Response.Write("PlayerPal is designed and written by CalraNix.  www.music-player.example</br>");
            Response.Write("Version:"+Assembly.GetExecutingAssembly().GetName().Version);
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
