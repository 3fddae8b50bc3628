/*
 * Lists the files in this page's own folder, leaving out names that begin with an underscore,
 * which hides helper pages such as this one. It binds the remaining names to filesList.
 */
using System;
using System.IO;
using System.Collections;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace CalraNix.PlayerPal.Tests
{
	public class __testlist : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Repeater filesList;
	
		private void Page_Load(object sender, System.EventArgs e)
		{
			// Maps this page to its physical path and takes that path's directory, so the listing
			// follows wherever the folder is deployed.
			string path = Server.MapPath("_testlist.aspx");
			path = Path.GetDirectoryName(path);
			string[] files = Directory.GetFiles(path);
			ArrayList returnList = new ArrayList(files.Length);
			foreach(string file in files)
			{
				string shortFile = Path.GetFileName(file);
				// Only the file name is tested, so the underscore rule applies to names and not to
				// folders in the path.
				if (! shortFile.StartsWith("_"))
				{
					returnList.Add(shortFile);
				}	
			}
            filesList.DataSource = returnList;
            filesList.DataBind();
            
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
