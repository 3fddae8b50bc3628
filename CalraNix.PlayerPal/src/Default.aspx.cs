/*
 * Main page that loads the current skin's view user control into placeholder p. If the search
 * index has never been built, it starts a full build when none is running and redirects to the
 * index status page. Otherwise the view path is checked to stay inside the skin folder before it
 * is loaded, and any other path gives a 404.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace CalraNix.PlayerPal
{
	/// <summary>
	/// Default page.
	/// </summary>
	public class Default : BasePage
	{
		protected System.Web.UI.WebControls.PlaceHolder p;
	
		private void Page_Load(object sender, System.EventArgs e)
		{
			string skinFolder = PlayerPalUser.Settings.Skin.Folder;
			// Plain concatenation: folder "skins/blue/" and view "DefaultView" give
			// "skins/blue/DefaultView.ascx".
			string filePath = skinFolder + ViewName + ".ascx";
			
            // DateTime.MinValue as LastBuilt means no build has ever finished.
            if (PlayerPalPlugin.RemoteAccess.RemoteSearchIndex.Instance.LastBuilt == DateTime.MinValue)
            {
                ServerExecuteSysView();
                return;
            }
			if (!IsInsideFolder(skinFolder, filePath))
			{
				throw new HttpException(404, "The requested view could not be found.");
			}
			Control control = LoadControl(filePath);
			// A fixed ID keeps the client IDs of the view's child controls the same across
			// postbacks.
			control.ID = "v";
			p.Controls.Add(control);
		}

        private void ServerExecuteSysView()
        {
            PlayerPalPlugin.Search.IndexingStatus status = PlayerPalPlugin.RemoteAccess.RemoteSearchIndex.Instance.Status;
            // Starting a build only when idle stops repeated requests during a build from starting
            // another.
            if (status == PlayerPalPlugin.Search.IndexingStatus.NotBuilding)
            {
                PlayerPalPlugin.RemoteAccess.RemoteSearchIndex.Instance.BuildFull();
            }
            // don't place in addexternaldocuments because its too resource hungry since its called so often.
            Response.Redirect("_indexstatus.aspx");
        }

		/// <summary>
		/// Both paths are mapped and resolved with GetFullPath, which removes ".." segments. The
		/// base gets exactly one trailing separator, so a folder "blue" does not match a file under
		/// "blueX". The comparison ignores case.
		/// </summary>
		private bool IsInsideFolder(string folder, string file)
		{
			string basePath = Path.GetFullPath(Server.MapPath(folder ?? string.Empty))
				.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
			string fullPath = Path.GetFullPath(Server.MapPath(file));
			return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Returns the sum; under the default unchecked context an overflow wraps around.
		/// </summary>
		public int ServerSideAdd(int firstNumber, int secondNumber)
		{
			return firstNumber + secondNumber;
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
