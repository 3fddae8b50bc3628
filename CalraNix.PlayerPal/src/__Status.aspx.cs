/*
 * Shows how far the music library indexing has got. Each load reads the progress and the status
 * from the shared RemoteSearchIndex instance and writes a "Scanned X of Y" count, or a waiting
 * message. It then shows either the running view (the tip and the update link) or the finished
 * panel. The update link's click handler has an empty body, so a click only causes a postback,
 * which runs Page_Load again and refreshes the figures. OnInit wires both handlers before base
 * initialisation so that they are in place for this request's Load.
 */
#region Using
using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
#endregion
namespace CalraNix.PlayerPal
{
	/// <summary>
	/// __Status (__Status.aspx) shows the progress of indexing the music library.
	/// While indexing is running the progress and a tip are shown, once it has
	/// finished the finished panel is shown instead.
	/// </summary>
	public class IndexStatus : System.Web.UI.Page
	{
        protected System.Web.UI.WebControls.Label info;
        protected System.Web.UI.WebControls.Label progressLabel;
        protected System.Web.UI.WebControls.Label tip;
		protected System.Web.UI.WebControls.LinkButton updateProgress;
        protected System.Web.UI.WebControls.Panel finishedPanel;

		private void Page_Load(object sender, System.EventArgs e)
		{
            // Progress is null until indexing has reported something, so the label falls back to a
            // waiting message instead of dereferencing it.
            PlayerPalPlugin.IIndexingProgress progress = PlayerPalPlugin.RemoteAccess.RemoteSearchIndex.Instance.Progress;
            if (progress != null)
            {
                // With 120 of 500 tracks done, for example, this reads "Scanned 120 of 500".
                progressLabel.Text = "Scanned " + progress.TracksIndexedCount + " of " + progress.TracksToIndexCount;
            }
            else
            {
                progressLabel.Text = "Waiting for progress...";
            }

            PlayerPalPlugin.Search.IndexingStatus status = PlayerPalPlugin.RemoteAccess.RemoteSearchIndex.Instance.Status;
            // Only Finished takes this early return; every other status falls through to the
            // running view below.
            if(status == PlayerPalPlugin.Search.IndexingStatus.Finished)
            {
                tip.Visible = false;
                this.finishedPanel.Visible = true;
                this.updateProgress.Visible = false;
                return;
            }
            this.updateProgress.Visible = true;
            this.tip.Visible = true;
            this.finishedPanel.Visible = false;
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
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.updateProgress.Click+=new EventHandler(updateProgress_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
		
        /// <summary>
        /// Nothing is done here: the postback that the click triggers reruns Page_Load, and that is
        /// what updates the count.
        /// </summary>
        private void updateProgress_Click(object sender, EventArgs e)
        {

        }
	}
}
