/*
 * Error page: it takes the innermost exception from the request's last server error and asks
 * ErrorInformation to describe it. The three explanatory texts, the encoded details and any link
 * controls from that description are then placed into the page's labels and placeholder.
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

			// With no recorded error, ex stays null and that null is what FromException receives.
			Exception ex = Server.GetLastError() == null ? null : Server.GetLastError().GetBaseException();

			ErrorInformation info = ErrorInformation.FromException(ex);


			// In what, affect and done, only newlines are changed to breaks, so any tags in those
			// texts are rendered. furtherDetails is the one text HTML-encoded first.
			this.what.Text = info.WhatHappened.Replace("\n", "<br>");
			this.affect.Text = info.HowWillThisAffectYou.Replace("\n", "<br>");  
			this.done.Text = info.WhatCanIDo.Replace("\n", "<br>");
			this.furtherDetails.Text = Server.HtmlEncode(info.FurtherDetails).Replace("\n", "<br>");

			foreach(object o in info.Links )
			{ 
				// Each entry of Links is cast to Control, so an entry of any other type throws
				// InvalidCastException here.
				this.links.Controls.Add((System.Web.UI.Control)o) ;
				Literal spacer = new Literal();
				spacer.Text = "<br><br>";
				this.links.Controls.Add(spacer);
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
