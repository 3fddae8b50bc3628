/*
 * A drop-down that posts back on every change and stores the selected value, parsed as an integer,
 * as the remote player's auto-stop track count.
 */
using System;
using CalraNix.PlayerPal.Skinning;
using PlayerPalPlugin.RemoteAccess;


namespace CalraNix.PlayerPal.Skinning.Widgets
{
	public class PlayMoreDropDownList : System.Web.UI.WebControls.DropDownList
	{
		public PlayMoreDropDownList()
		{
		}

		override protected void OnInit(EventArgs e)
		{
			base.OnInit(e);
			this.AutoPostBack = true;
		}

		override protected void OnSelectedIndexChanged(EventArgs e)
		{
			base.OnSelectedIndexChanged(e);
			RemotePlayer.Instance.AutoStopTrackCount = Int32.Parse(SelectedValue);
		}

		override protected void OnPreRender(EventArgs e)
		{
			base.OnPreRender (e);
			// The count is applied as an index, so the item at position n must carry the value n
			// for both to agree.
			this.SelectedIndex = RemotePlayer.Instance.AutoStopTrackCount;
		}
      
   
	}
}
