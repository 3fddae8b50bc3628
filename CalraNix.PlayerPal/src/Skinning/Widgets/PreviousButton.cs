/*
 * An image button that steps the remote player back one track and takes its picture from the
 * current user's skin. The image name is relative to the skin and is kept in view state. On every
 * load it is resolved against the page into ImageUrl, so the picture follows whichever skin the
 * user's settings name on that request.
 */
using System;
using System.Web.UI.WebControls;
using System.Web.UI;

namespace CalraNix.PlayerPal.Skinning.Widgets
{
    public class PreviousButton : ImageButton
    {
        public PreviousButton()
        {
        }

        public string SkinImageUrl
        {
            get
            {
                // An unset value gives an empty string rather than null.
                if (ViewState["SkinImageUrl"] != null)
                {
                    return (string)ViewState["SkinImageUrl"];
                }
                return string.Empty;
            }
            set
            {
                ViewState["SkinImageUrl"] = value;
            }
        }

        protected override void OnLoad(System.EventArgs e)
        {
            base.OnLoad(e);

            // The URL is resolved on every load rather than stored, so a change of skin shows on
            // the next request; PlayerPalUser.Settings must already be in the request context by
            // then.
            base.ImageUrl = PlayerPalUser.Settings.Skin.ResolveUrl(Page, SkinImageUrl);
        }

        protected override void OnClick(System.Web.UI.ImageClickEventArgs e)
        {
            base.OnClick(e);
            // base.OnClick raises the Click event to any subscribers first, and only then is the
            // Previous command sent.
            PlayerPalPlugin.RemoteAccess.RemotePlayer.Instance.Controls.Previous();
        }
    }
}
