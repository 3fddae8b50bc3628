/*
 * Serves a help page by streaming three HTML fragments from the current skin's help folder
 * straight to the response: a shared header, the page named by the view query value (indexview by
 * default) and a shared footer. The requested view is first resolved to a full path and must fall
 * inside that folder.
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
	/// <summary>
	/// Summary description for Help.
	/// </summary>
	public class Help : BasePage
	{
		private void Page_Load(object sender, System.EventArgs e)
		{
            string view = "indexview";
            if (Request.QueryString["view"]!=null)
            {                
                view = Request.QueryString["view"].ToString();
            }

            string helpFolder = PlayerPalUser.Settings.Skin.Folder+"help/";
            // A trailing separator is added so the prefix test cannot match a sibling folder whose
            // name merely starts with "help".
            string helpRoot = System.IO.Path.GetFullPath(Server.MapPath(helpFolder));
            if (!helpRoot.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
            {
                helpRoot += System.IO.Path.DirectorySeparatorChar;
            }
            string viewPath = System.IO.Path.GetFullPath(Server.MapPath(helpFolder+view+".htm"));
            // A view such as "../x" resolves outside the help folder and gets a 404 before any
            // file is read. The comparison ignores case, as Windows paths do.
            if (!viewPath.StartsWith(helpRoot, StringComparison.OrdinalIgnoreCase))
            {
                throw new HttpException(404, "Help page not found.");
            }

            WriteFile(PlayerPalUser.Settings.Skin.Folder+"help/master_header.htm");

            // The file must exist. The reader throws for a missing one, and the header has already
            // been written to the response by then.
            WriteFile(PlayerPalUser.Settings.Skin.Folder+"help/"+view+".htm");

            WriteFile(PlayerPalUser.Settings.Skin.Folder+"help/master_footer.htm");
        }

        private void WriteFile(string path)
        {
            // Maps the virtual path and writes the whole file verbatim, with no encoding or
            // templating.
            path = Server.MapPath(path);
            System.IO.TextReader textReader =                 
                new System.IO.StreamReader(path);

            Response.Write(textReader.ReadToEnd());
            textReader.Close();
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
