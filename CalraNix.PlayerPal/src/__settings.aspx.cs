using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace CalraNix.PlayerPal
{
	/// <summary>
	/// Summary description for _settings.
	/// </summary>
	public class __settings : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.DropDownList skins;
	
		#region Page Load
		private void Page_Load(object sender, System.EventArgs e)
		{
			// Binds only on first load; postbacks keep the list and the user's choice.
			if(!this.Page.IsPostBack)
			{
				skins.AutoPostBack = true;
				skins.DataSource = Skin.GetSkinNames();
				skins.DataBind();
				// The placeholder item sits at index 0 and carries _NoSelection as its value.
				skins.Items.Insert(0, new ListItem("Select a skin...", this._NoSelection));
				skins.SelectedIndex = 0;
			}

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
			this.skins.SelectedIndexChanged += new System.EventHandler(this.skins_SelectedIndexChanged);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		#region Variable declarations
			public string       _NoSelection = "_select_";	
		#endregion
		#region event handlers

		private void skins_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Choosing the placeholder saves nothing.
			if(skins.SelectedValue != this._NoSelection)
			{
				CalraNix.PlayerPal.Settings.CookieSettings.SetSkinName(skins.SelectedValue);
				// Writes a meta refresh and ends the response, so nothing runs after it.
				BasePage.DoMetaRedirect("default.aspx", this.Response);
			}
		}
		#endregion
	
	}
}
