/*
 * Web Forms page class with no behavior of its own. Designer-style initialization wires an empty
 * Page_Load to the Load event, so the page adds nothing beyond the base Page.
 */
using System;
using System.Web.UI;
using System.Web;
using PlayerPalPlugin;
using HandyObjects.Localisation;
using HandyObjects.Web;

// stylecop.object-model-rules
#pragma warning disable 1591  // missing xmldoc comment

// stylecop.documentation-rules
#pragma warning disable 1573  // xml header
#pragma warning disable 1589  // no xml header
#pragma warning disable 1591  // no xml comment

#pragma warning disable 1572  // xml contains invalid parameter
#pragma warning disable 1570  // xml invalid tag attribute
#pragma warning disable 1580  // invalid tag in <seealso>

namespace CalraNix.PlayerPal
{
	public class __StatusPanel : System.Web.UI.Page
	{
		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		/// <summary>
		/// InitializeComponent runs before base.OnInit, so the Load handler is attached before the
		/// rest of initialization continues.
		/// </summary>
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// The base call must stay, so the standard Page initialization and its Init event
			// still run.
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
