/*
 * Serves a skin's help page by writing three files from the skin's help folder straight into the
 * response: a shared header, the page named by the "view" query value (default "indexview"), and a
 * shared footer. The requested page is first resolved to a full path, and a 404 is thrown unless
 * that path stays inside the help folder.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.IO ;

using PlayerPalPlugin.Search ;
using PlayerPalPlugin.RemoteAccess;




namespace CalraNix.PlayerPal
{
	/// <summary>
	/// Writes the skin's help pages.
	/// </summary>
	public class Help : BasePage
	{
		private void Page_Load(object sender, System.EventArgs e)
		{
			String view =  (Request.QueryString["view"]!=null)?Request.QueryString["view"]:"indexview";
			
			String helpFolder = PlayerPalUser.Settings.Skin.Folder + "help/";
			// For example, view "../x" resolves to x.htm beside the help folder and is refused.
			if (!IsInsideFolder(helpFolder, helpFolder + view + ".htm"))
			{
				throw new HttpException(404, "The requested help page does not exist.");
			}

			WriteFile(PlayerPalUser.Settings.Skin.Folder + "help/master_header.htm");
			WriteFile(PlayerPalUser.Settings.Skin.Folder + "help/" + view + ".htm");
			WriteFile(PlayerPalUser.Settings.Skin.Folder + "help/master_footer.htm");
		}

		private bool IsInsideFolder(String folder, String path)
		{
			String basePath = Path.GetFullPath(Server.MapPath(folder));
			// The trailing separator stops a sibling folder such as "help2" from passing the
			// prefix test.
			if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
			{
				basePath = basePath + Path.DirectorySeparatorChar;
			}
			String fullPath = Path.GetFullPath(Server.MapPath(path));
			return fullPath.ToLower(System.Globalization.CultureInfo.InvariantCulture).StartsWith(basePath.ToLower(System.Globalization.CultureInfo.InvariantCulture));
		}

		private void WriteFile(String path)
		{
			path = Server.MapPath(path);
			// A missing file throws here, and the error then goes through Application_Error.
			System.IO.TextReader reader = new StreamReader(path);
			
			Response.Write(reader.ReadToEnd());
			reader.Close();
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
