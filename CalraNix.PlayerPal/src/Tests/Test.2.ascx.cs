using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace CalraNix.PlayerPal.Tests
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;

	/// <summary>
	///		Summary description for Test.
	/// </summary>
	public class Test : System.Web.UI.UserControl
	{
		#region Page Load
		/// <summary>
		/// Page_Load and OnPreRender add nothing to the base behaviour.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
		}
		#endregion

		#region OnPreRender
		override protected void OnPreRender(EventArgs e)
		{
			base.OnPreRender (e);
		}
		#endregion

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// InitializeComponent must run before base.OnInit so that Load is wired in time.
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
