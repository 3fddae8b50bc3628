using CalraNix.PlayerPal;
using CalraNix.PlayerPal.Skinning;
using PlayerPalPlugin;
using PlayerPalPlugin.RemoteAccess;
using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace CalraNix.PlayerPal.UserControls
{
	/// <summary>
	///		Summary description for PlaylistControls.
	/// </summary>
	public class PlaylistControls : BaseControl
	{
		protected System.Web.UI.WebControls.ImageButton clearPlaylist;

        private string          _OnClearPlaylistRedirect;
	
		#region Page Load
		private void Page_Load(object sender, System.EventArgs e)
		{
		}
		#endregion

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			// The click handler is attached here, outside the designer method, so designer
			// regeneration will not remove it.
			this.clearPlaylist.Click += new System.Web.UI.ImageClickEventHandler(this.clearPlaylist_Click);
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
        
    public string OnClearPlaylistRedirect
        {    
            get
            {
                return this._OnClearPlaylistRedirect;
            }
            set
            {
                this._OnClearPlaylistRedirect = value;
            }
        }

    #region onClick handlers
    /// <summary>
    /// Stops playback before dropping the playlist; the redirect happens only when a non-empty URL
    /// is set.
    /// </summary>
    private void clearPlaylist_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			RemotePlayer.Instance.Controls.Stop();
			RemotePlayer.Instance.CurrentPlaylist = null;
            if (this.OnClearPlaylistRedirect != null
				 && this.OnClearPlaylistRedirect.Length > 0 )
            {
                // Response.Redirect ends the request, so nothing after this call runs.
                Response.Redirect(this.OnClearPlaylistRedirect);
            }
		}
  #endregion
	}
}
