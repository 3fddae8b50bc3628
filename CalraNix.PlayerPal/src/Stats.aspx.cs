using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;




using PlayerPalPlugin.RemoteAccess ;

namespace CalraNix.PlayerPal
{
	/// <summary>
	/// Displays the location and status of the search index.
	/// </summary>
	public class Stats : System.Web.UI.Page
	{
		private void Page_Load(object sender, System.EventArgs e)
		{

			System.Text.StringBuilder stats = new System.Text.StringBuilder ();

			stats.Append ("Location:" + RemoteSearchIndex.Instance.IndexLocation);
			stats.Append ("<br>") ;
			stats.Append ("Status:" + RemoteSearchIndex.Instance.Status.ToString());
			stats.Append ("<br>") ;

			Response.Write (stats.ToString());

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
