using System;
using System.Collections;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.IO;

namespace CalraNix.PlayerPal.Tests
{
	public class __testlist : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Repeater filesList;
	
		#region Page Load
		/// <summary>
		/// Lists the files in this page's folder for data binding, leaving out any whose name
		/// starts with an underscore.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			// find ourselves on disk
			string myFileName = Server.MapPath("_testlist.aspx");
			
			string myFolder = Path.GetDirectoryName( myFileName);

			// locate all files in that folder
			string[] filePaths = Directory.GetFiles(myFolder);
			
			// ignore ourselves, and any file that starts with an underscore
			ArrayList files = new ArrayList(filePaths.Length);
			foreach(string filePath in filePaths)
			{
				string file = Path.GetFileName(filePath);
				if (!file.StartsWith("_"))
				{
					files.Add(file);
				}
			}
			this.filesList.DataSource = files;
			filesList.DataBind();	
		}
		#endregion
		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// Handlers are wired by InitializeComponent before base.OnInit runs.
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
