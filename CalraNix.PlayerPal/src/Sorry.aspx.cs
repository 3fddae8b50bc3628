/*
 * Error page that takes the request's last server error, unwraps it to its innermost exception and
 * turns it into ErrorInformation texts and links. Those values fill the page's labels.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace CalraNix.PlayerPal
{
	public class Sorry : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Label errorText;
		protected System.Web.UI.WebControls.Label errorMsg;
		protected System.Web.UI.WebControls.HyperLink errSpecificLink;
		protected System.Web.UI.WebControls.Label moreDetails;
		protected System.Web.UI.WebControls.HyperLink faqLink;
		protected System.Web.UI.WebControls.HyperLink mailto;
		protected System.Web.UI.WebControls.Label done;
		protected System.Web.UI.WebControls.Label what;
		protected System.Web.UI.WebControls.Label affect;
		protected System.Web.UI.WebControls.PlaceHolder links;
		
		protected System.Web.UI.WebControls.Label furtherDetails;
		protected System.Web.UI.WebControls.Label pageTitle;
	
		private void Page_Load(object sender, System.EventArgs e)
		{
			// The error is recorded only while the page runs for a failed request; requested
			// directly there is none. GetBaseException returns the innermost exception.
			Exception ex = Server.GetLastError() == null ? null : Server.GetLastError().GetBaseException();
			ErrorInformation ei = ErrorInformation.FromException(ex);
			// Newlines become <br>. These three texts go into the labels without encoding, so any
			// markup in them is rendered.
			what.Text = ei.WhatHappened.Replace("\n","<br>");
			affect.Text = ei.HowWillThisAffectYou.Replace("\n","<br>");
			done.Text = ei.WhatCanIDo.Replace("\n","<br>");
			// Encoding comes before inserting <br>, so the breaks survive and the detail text
			// shows literally.
			furtherDetails.Text = Server.HtmlEncode(ei.FurtherDetails).Replace("\n","<br>");

			// Each link control is followed by two line breaks.
			foreach(Control link in ei.Links)
			{
				links.Controls.Add(link);
				Literal lineBreak = new Literal();
				lineBreak.Text = "<br><br>";
				links.Controls.Add(lineBreak);
			}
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
