/*
 * Repeater that, at pre-render, binds to a one-item list holding the remote player's current
 * track, or to null when nothing plays, so its templates show the player's state at render time.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using PlayerPalPlugin;
using PlayerPalPlugin.RemoteAccess;
using System.Collections;


namespace CalraNix.PlayerPal.Skinning.Widgets
{
    public class CurrentTrack : Repeater
    {
        public CurrentTrack()
        {
            
        }


        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            ITrack t = RemotePlayer.Instance.CurrentTrack;
            if (t != null)
            {
                // A one-element list lets the repeater's item template render the track exactly
                // once.
                ArrayList tracks = new ArrayList(1);
                tracks.Add(RemotePlayer.Instance.CurrentTrack);
                DataSource = tracks;
                DataBind();
            }
            else
            {
                DataSource = null;
                DataBind();
            }
        }

    }
}
