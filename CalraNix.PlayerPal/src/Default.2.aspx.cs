namespace CalraNix.PlayerPal
{
	using System;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;

	using PlayerPalPlugin.RemoteAccess;
	using PlayerPalPlugin.Search;

	/// <summary>
	///		Summary description for Default.
	/// </summary>
	public class Default : BasePage
	{
		protected System.Web.UI.WebControls.PlaceHolder p;	
		#region Page Load
		private void Page_Load(object sender, System.EventArgs e)
		{
            // The view name becomes part of a control path under the skin folder, so it is checked
            // by ViewName first.
            string controlName = PlayerPalUser.Settings.Skin.Folder + this.ViewName + ".ascx";

		    // A MinValue build time means no index has ever been built.
		    if(PlayerPalPlugin.RemoteAccess.RemoteSearchIndex.Instance.LastBuilt == DateTime.MinValue)
		    {
		        this.ServerExecuteSysView();
			}
			else
			{
                Control uc = this.LoadControl(controlName);
                // A fixed ID keeps the child control IDs the same across postbacks.
                uc.ID = "v";
			    this.p.Controls.Add(uc);
            }
		}

        private void ServerExecuteSysView()
        {
            IndexingStatus indexStatus = RemoteSearchIndex.Instance.Status;
            // A full build starts only when idle, so a running build is not restarted.
            if(indexStatus == IndexingStatus.Idle)
            {
                RemoteSearchIndex.Instance.BuildFull();
            }
            Response.Redirect("_indexstatus.aspx");
        }

        public int ServerSideAdd(int firstNumber, int secondNumber)
        {
            return firstNumber + secondNumber;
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
