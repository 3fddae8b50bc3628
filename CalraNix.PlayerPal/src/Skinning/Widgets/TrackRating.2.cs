/*
 * Shows the current track's rating as five star image buttons and lets a click set it. The buttons
 * get the IDs "0" to "4". Before rendering, each one gets the good or bad star image from the
 * current skin. A click maps the button back to its position and stores a rating from 1 to 5 on
 * the remote player's current track.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
namespace CalraNix.PlayerPal.Skinning.Widgets {
    public class TrackRating : CompositeControl
    {
   
        ImageButton[] buttons = new ImageButton[5];

        string _BadStarPath = string.Empty;
        string _GoodStarPath = string.Empty;

        public TrackRating()
        {
            
        }

        public string GoodStarPath
        {
            get { return _GoodStarPath; }
            set { _GoodStarPath = value; }
        }

        protected override void CreateChildControls()
        {
            this.Controls.Clear();
            base.CreateChildControls ();

            for (int i = 0; i < 5; i++)
            {
                ImageButton b = new ImageButton ();
                b.ID = i.ToString ();
                b.Click += new ImageClickEventHandler (b_Click);
                buttons [i] = b;
                Controls.Add (b);
            }
        }

        public string BadStarPath
        {
            get { return _BadStarPath; }
            set { _BadStarPath = value; }
        }

        protected override void OnPreRender(EventArgs e)
        {
            this.EnsureChildControls ();
            base.OnPreRender (e);

            if (PlayerPalPlugin.RemoteAccess.RemotePlayer.Instance.CurrentTrack != null)
            {
                Skin skin = PlayerPalUser.Settings.Skin;
                int currentrating = PlayerPalPlugin.RemoteAccess.RemotePlayer.Instance.CurrentTrack.Rating;

                // i counts from 1, so a rating of 3 gives the first three buttons GoodStarPath and
                // the last two BadStarPath, and a rating of 0 shows only bad stars.
                int i = 1;
                foreach (ImageButton b in buttons)
                {
                    // Both paths are relative to the current user's skin folder.
                    b.ImageUrl = (i <= currentrating ? skin.ResolveUrl (this.Page, this.GoodStarPath) : skin.ResolveUrl (this.Page, this.BadStarPath));
                    i++;
                }
            }
        }

        private void b_Click(object sender, ImageClickEventArgs e)
        {
            if (PlayerPalPlugin.RemoteAccess.RemotePlayer.Instance.CurrentTrack != null)
            {
                for (int i = 0; i < 5; i++)
                {
                    Control c = sender as Control;
                    // Matching by ID: clicking button "2" sets rating 3. Without a current track
                    // the click changes nothing.
                    if (c.ID == buttons[i].ID)
                    {
                        PlayerPalPlugin.RemoteAccess.RemotePlayer.Instance.CurrentTrack.Rating = i + 1;                    
                        break;
                    }
                }
            }
        }
    }

}
