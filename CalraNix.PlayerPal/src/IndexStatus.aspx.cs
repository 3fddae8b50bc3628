/*
 * Shows how far the search index build has got. On each load the page reads progress and status
 * from the shared RemoteSearchIndex instance and switches its labels and panels. While the status
 * is not Idle, the update link and the tip stay visible. Clicking the link posts back, which runs
 * Page_Load again with fresh counts. Once the status is Idle, the finished panel replaces them.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using PlayerPalPlugin;
using PlayerPalPlugin.RemoteAccess;
using PlayerPalPlugin.Search;

namespace CalraNix.PlayerPal
{
 public class IndexStatus : System.Web.UI.Page
  {
   protected Label      info;
   protected Label      progressLabel;
   protected Label      tip;
   protected LinkButton updateProgress;
   protected Panel      finishedPanel;

  #region Page Load
   private void Page_Load(object sender, System.EventArgs e)
   {
    IIndexingProgress progress = RemoteSearchIndex.Instance.Progress;

    // With no progress object yet, a placeholder text is shown instead of counts.
    if(progress != null)
    {
		// e.g. 120 of 3000 tracks gives "Scanned 120 of 3000".
		this.progressLabel.Text = "Scanned " + progress.TracksIndexedCount.ToString() + " of " + progress.TracksToIndexCount.ToString();
	}
    else
    {
	  this.progressLabel.Text = "Waiting for progress...";
	}
    
    if(RemoteSearchIndex.Instance.Status == IndexingStatus.Idle)
    {
		this.tip.Visible           = false;
		this.finishedPanel.Visible = true;
        this.updateProgress.Visible = false; 
	}
    else
	{
		this.updateProgress.Visible = true; 
		this.tip.Visible            = true;
		this.finishedPanel.Visible  = false;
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
	///		Required method for Designer support - do not modify
	///		the contents of this method with the code editor.
	/// </summary>
	private void InitializeComponent()
    {    
        this.updateProgress.Click += new System.EventHandler(this.updateProgress_Click);
        this.Load += new System.EventHandler(this.Page_Load);

    }
  #endregion

  private void updateProgress_Click(object sender, System.EventArgs e)
  {
			
  }
 }
}
