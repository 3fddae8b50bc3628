namespace CalraNix.PlayerPal
{
	using System;
    using System.Web;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using System.Reflection;

	/// <summary>
	///		Summary description for About.
	/// </summary>
	public class About : System.Web.UI.Page
	{
		#region Page Load
			private void Page_Load(object sender, System.EventArgs e)
		{
			Response.Write("PlayerPal is designed and written by CalraNix.  www.playerpal.example</br>");
			// Shows the executing assembly version, so the page follows whatever build is
			// deployed.
			Response.Write("Version:" + Assembly.GetExecutingAssembly().GetName().Version);
		}
		#endregion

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
