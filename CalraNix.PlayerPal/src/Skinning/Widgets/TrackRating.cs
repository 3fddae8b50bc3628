/*
 * Shows five star buttons for the remote player's current track, filled up to its rating, and sets
 * the rating to the clicked star's position. Buttons are built once in CreateChildControls and
 * kept in an array that both pre-render and the click handler index.
 */
using System.Web.UI;
using System.Web.UI.WebControls;

namespace CalraNix.PlayerPal.Skinning.Widgets
{
	/// <summary>
	/// The TrackRating widget allows the user to rate the current track. 
	/// </summary>
	public class TrackRating : CompositeControl
	{
        private ImageButton[] buttons = new ImageButton[5];
		private string _BadStarPath = string.Empty;
		private string _GoodStarPath = string.Empty;

        public TrackRating()
		{
		}

		public string GoodStarPath {
			get { return _GoodStarPath; }
			set { _GoodStarPath = value; }
		}

        protected override void CreateChildControls()
        {
            Controls.Clear();

            base.CreateChildControls();
            for (int i = 0; i < 5; i++)
            {
                ImageButton b = new ImageButton();
                // IDs "0" to "4" are unique inside this naming container, which lets the click
                // handler match the sender.
                b.ID = i.ToString();
                b.Click += new ImageClickEventHandler(b_Click);
                buttons[i] = b;
                Controls.Add(b);
            }
        }

		public string BadStarPath {
			get { return _BadStarPath; }
			set { _BadStarPath = value; }
		}

		/// <summary>
		/// Postback click events run before pre-render, so the images reflect a rating just set.
		/// Star i, counted from 1, is good when i &lt;= rating: rating 3 gives three good and two
		/// bad stars.
		/// </summary>
		protected override void OnPreRender(System.EventArgs e) {
            EnsureChildControls();
			base.OnPreRender (e);
            if (PlayerPalPlugin.RemoteAccess.RemotePlayer.Instance.CurrentTrack != null)
            {
                Skin s = PlayerPalUser.Settings.Skin;
                int numGoodStars = PlayerPalPlugin.RemoteAccess.RemotePlayer.Instance.CurrentTrack.Rating;
                int i = 1;
                foreach (ImageButton b in buttons)
                {
                    b.ImageUrl = (i <= numGoodStars) ? s.ResolveUrl(this.Page, this.GoodStarPath) : s.ResolveUrl(this.Page, this.BadStarPath);
                    i++;
                }

            }
		}

        /// <summary>
        /// Clicking the button with ID "2" (index 2) sets rating 3; nothing changes when no track
        /// is playing.
        /// </summary>
        private void b_Click(object sender, ImageClickEventArgs e)
        {
            if (PlayerPalPlugin.RemoteAccess.RemotePlayer.Instance.CurrentTrack != null)
            {
                for (int i = 0; i < 5; i++)
                {
                    Control c = sender as Control;
                    if (c.ID == buttons[i].ID)
                    {
                        PlayerPalPlugin.RemoteAccess.RemotePlayer.Instance.CurrentTrack.Rating = (i + 1);
                        return;
                    }
                }
            }
        }
	}
}
