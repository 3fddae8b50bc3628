/*
 * Reads and sets the remote player's volume, which the code treats as 0 to 100. VolumeDropDownList
 * offers twelve steps and selects the step nearest the player's volume on every load.
 * VolumeImageButtons shows eleven buttons, one per 10, and lights them up to the current volume.
 * Both controls write a new volume straight to the remote player's settings when the user picks
 * one.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;


namespace CalraNix.PlayerPal.Skinning.Widgets
{
    public class VolumeDropDownList : DropDownList
    {
        public VolumeDropDownList ()
        {
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad (e);

            // Items and postback behaviour are set only on the first request; on postbacks the
            // list is restored from view state.
            if (!Page.IsPostBack)
            {
                EnableViewState = true;
                AutoPostBack = true;

                Items.AddRange (new ListItem[] 
                {
                    new ListItem("0", "0"),
                    new ListItem(".5", "5"),
                    new ListItem("1", "10"),
                    new ListItem("2", "20"),
                    new ListItem("3", "30"),
                    new ListItem("4", "40"),
                    new ListItem("5", "50"),
                    new ListItem("6", "60"),
                    new ListItem("7", "70"),
                    new ListItem("8", "80"),
                    new ListItem("9", "90"),
                    new ListItem("10", "100")
                });
            }

            // Check the correct item on a page initial and on refresh.  Doesn't do a PostBack.
            int volumesetting = PlayerPalPlugin.RemoteAccess.RemotePlayer.Instance.Settings.Volume;
            // Rounds to the nearest list value: 5 is kept for the ".5" item, and other values go
            // to the nearest multiple of 10, with remainders of 5 or more rounding up, so 47
            // becomes 50, 43 becomes 40 and 3 becomes 0.
            switch (volumesetting)
            {
                case 0:
                    // leave as is
                    break;
                case 5:
                    // leave it as is
                    break;
                default:
                    int theremainder = volumesetting % 10;
                    volumesetting = (theremainder >= 5 ? volumesetting + (10 - theremainder) : volumesetting - theremainder);
                    break;
            }

            // Runs on every load, postbacks included, so the selection follows the player's
            // current volume.
            SelectedValue = volumesetting.ToString ();
        }    

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged (e);
            // List values are already volume numbers, so choosing "3" sends 30.
            PlayerPalPlugin.RemoteAccess.RemotePlayer.Instance.Settings.Volume = int.Parse (SelectedValue);
        }

    }

    public class VolumeImageButtons : CompositeControl 
    {
        /// <summary>
        /// The eleven buttons stand for volumes 0, 10, up to 100.
        /// </summary>
        ImageButton[] _Buttons = new ImageButton[11];
        string _OnImageUrl = string.Empty;
        string _OffImageUrl = string.Empty;
        string _SelectedImageUrl = string.Empty;
        bool _UniqueImages = false;

        public VolumeImageButtons ()
        {            
        }

        protected override void CreateChildControls()
        {
            base.CreateChildControls();          
            Controls.Clear( );

            for (int i = 0; i < 11; i++)
            {
                ImageButton b = new ImageButton ();
                b.Click += new ImageClickEventHandler (ib_Click);
                // The index is stored as CommandArgument so the click handler can tell which
                // button was pressed.
                b.CommandArgument = i.ToString();
                _Buttons[i] = b;
                Controls.Add (b);
            }
        }

        protected override void OnPreRender(EventArgs e)
        {
            {
                this.EnsureChildControls();
                int buttonstoturnon  = 0;
                int volume = PlayerPalPlugin.RemoteAccess.RemotePlayer.Instance.Settings.Volume;
                // Counts lit steps with rounding: volume 47 gives 4, then the remainder 7 is above
                // 4 and adds one, making 5; volume 0 gives 0.
                if (volume > 0)
                {
                    buttonstoturnon = volume / 10;

                    if ((volume % 10) > 4)
                    {
                        buttonstoturnon++;
                    }
                }

                for(int i = 0; i < this._Buttons.Length; i++)
                {
                    // Buttons up to and including that count are lit, so button 0 is always lit.
                    // The last lit button uses SelectedImageUrl when that is set. With a count of
                    // 5, buttons 0 to 5 are lit, button 5 shows as selected, and buttons 6 to 10
                    // use HigherImageUrl.
                    if (i <= buttonstoturnon)
                    {
                        if (i == buttonstoturnon && SelectedImageUrl != string.Empty)
                        {
                            this._Buttons[i].ImageUrl = PlayerPalUser.Settings.Skin.ResolveUrl(this.Page, this.SelectedImageUrl);
                        }
                        else
                        {
                            this._Buttons[i].ImageUrl = PlayerPalUser.Settings.Skin.ResolveUrl(this.Page, this.LowerImageUrl); 
                        }
                    }
                    else
                    {
                        this._Buttons[i].ImageUrl = PlayerPalUser.Settings.Skin.ResolveUrl(this.Page, this.HigherImageUrl);
                    }

                    // With UniqueImages on, the button index is appended to the resolved URL.
                    if (this.UniqueImages)
                    {
                        this._Buttons[i].ImageUrl = this._Buttons[i].ImageUrl + i;
                    }
                }

            }
            base.OnPreRender (e);
        }

        public string LowerImageUrl
        {
            get { return _OnImageUrl; }
            set { _OnImageUrl = value; }
        }
        public string HigherImageUrl
        {
            get { return _OffImageUrl; }
            set { _OffImageUrl = value; }
        }
        public string SelectedImageUrl
        {
            get { return _SelectedImageUrl; }
            set { _SelectedImageUrl = value; }
        }
        public bool UniqueImages
        {
            get { return _UniqueImages; }
        }


        private void ib_Click(object sender, ImageClickEventArgs e)
        {
            ImageButton b = sender as ImageButton;
            // Button i sets volume i times 10, so the button at index 2 gives 20.
            PlayerPalPlugin.RemoteAccess.RemotePlayer.Instance.Settings.Volume = int.Parse(b.CommandArgument) * 10;       
        }
    }
}
