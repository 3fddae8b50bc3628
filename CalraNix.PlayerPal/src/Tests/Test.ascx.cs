/*
 * An empty user control: its load and pre-render handlers do nothing, and its only working code
 * wires Page_Load to the Load event.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace CalraNix.PlayerPal.Tests
{
	public class Test : System.Web.UI.UserControl
	{
	
		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		protected override void OnPreRender(System.EventArgs e)
		{
			base.OnPreRender (e);
		}
		

		#region Web Form Designer generated code
		/// <summary>
		/// InitializeComponent runs before base.OnInit so the Load handler is attached before any
		/// later lifecycle stage.
		/// </summary>
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
