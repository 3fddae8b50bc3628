/*
 * Image button that shows album cover art by pointing ImageUrl at the art.ashx handler. Its
 * settings travel in the query string: size, a fallback image path, the current track's URL or an
 * album title, fallback text, a thumbnail size and cache days. Render rebuilds this URL each time
 * and adds width, height and alt attributes before the base image button renders. The button is
 * enabled only when a CommandName is set.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using PlayerPalPlugin;
using PlayerPalPlugin.RemoteAccess;
using PlayerPalPlugin.Logic;

namespace CalraNix.PlayerPal.Skinning.Widgets
{
    public class CoverArt : System.Web.UI.WebControls.ImageButton
    {
        /// <summary>
        /// Size, AltAlbumTitle and ThumbnailXy live in plain fields, not view state, so they must
        /// be set on every request.
        /// </summary>
        private string _Size = "Large";
        private bool _AltAlbumTitle = true;
        private int _ThumbnailXY=0;

        public CoverArt()
		{
		}

        public override void RenderBeginTag(HtmlTextWriter writer)
        {
            this.AddAttributesToRender(writer);
            HtmlTextWriterTag tagKey = this.TagKey;
            if (tagKey != System.Web.UI.HtmlTextWriterTag.Unknown)
            {
                writer.RenderBeginTag(tagKey);
            }
            else
            {
                writer.RenderBeginTag(this.TagName);
            }
        }

        public override void RenderEndTag(HtmlTextWriter writer)
        {
            writer.RenderEndTag();
        }

        public string NoArtText
        {
            get
            {
                if (ViewState["NoArtText"] != null)
                    return (string)ViewState["NoArtText"];

                return string.Empty;
            }
            set
            {
                ViewState["NoArtText"] = value;
            }
        }

        public string AlbumTitle
        {
            get
            {
                if (ViewState["AlbumTitle"] != null)
                    return (string)ViewState["AlbumTitle"];

                return "";
            }
            set
            {
                ViewState["AlbumTitle"] = value;
            }
        }

        public string TrackSourceUrl
        {
            get
            {
                if (ViewState["TrackSourceUrl"] != null)
                    return (string)ViewState["TrackSourceUrl"];

                return string.Empty;
            }
            set
            {
                ViewState["TrackSourceUrl"] = value;
            }
        }

        /// <summary>
        /// DaysToCache is kept as a string and copied unchanged into the cd parameter.
        /// </summary>
        public string DaysToCache
        {
            get
            {
                if (ViewState["DaysToCache"] != null)
                    return (string)ViewState["DaysToCache"];

                return string.Empty;
            }
            set
            {
                ViewState["DaysToCache"] = value;
            }
        }

        public string NoArtImageUrl
        {
            get
            {
                if (ViewState["NoArtImageUrl"] != null)
                    return (string)ViewState["NoArtImageUrl"];

                return string.Empty;
            }
            set
            {
                ViewState["NoArtImageUrl"] = value;
            }
        }

        public string Size
        {
            get
            {
                return _Size;
            }
            set
            {
                _Size = value;
            }
        }


        public string ArtWidth
        {
            get
            {
                if (ViewState["ArtWidth"] != null)
                    return (string)ViewState["ArtWidth"];

                return string.Empty;
            }
            set
            {
                ViewState["ArtWidth"] = value;
            }
        }
        public string ArtHeight
        {
            get
            {
                if (ViewState["ArtHeight"] != null)
                    return (string)ViewState["ArtHeight"];

                return string.Empty;
            }
            set
            {
                ViewState["ArtHeight"] = value;
            }
        }

        /// <summary>
        /// A value above zero adds an xy parameter; zero or less leaves it out.
        /// </summary>
        public int ThumbnailXy
        {
            get
            {
                return _ThumbnailXY;
            }
            set
            {
                _ThumbnailXY = value;
            }
        }

        protected override void Render(HtmlTextWriter writer)
        {
            // An empty or all-whitespace CommandName disables the button.
            Enabled = CommandName.Trim().Length > 0;

            string artUrl = string.Empty;
            // Only "large" and "small", in any letter case, pick a handler size.
            switch (Size.ToLower())
            {
                case "large":
                    artUrl = @"art.ashx?size=playerpal_largeart";
                    break;
                case "small":
                    artUrl = @"art.ashx?size=playerpal_smallart";
                    break;
            }

            if (NoArtImageUrl != string.Empty)
            {
                // The fallback image is resolved through the user's skin, then mapped to a
                // physical server path, so the handler gets a URL-encoded file path.
                string noArtImage = PlayerPalUser.Settings.Skin.ResolveUrl(Page,NoArtImageUrl);
                noArtImage = HttpContext.Current.Server.MapPath(noArtImage);
                artUrl += "&noartimageurl=" + HttpContext.Current.Server.UrlEncode(noArtImage);
            }

            // "current", in any case, sends the playing track's URL, or nothing when no track
            // plays. Any other non-empty value throws. The album title is sent only when
            // TrackSourceUrl is empty.
            if (TrackSourceUrl.ToLower() == "current")
            {
                if (RemotePlayer.Instance.CurrentTrack != null)
                {
                    artUrl += "&tracksourceurl=" + HttpContext.Current.Server.UrlEncode(RemotePlayer.Instance.CurrentTrack.Url);
                }
            }
            else if (TrackSourceUrl != string.Empty)
            {
                throw new Exception("Currently the only value supported in the TrackSourceUrl property is current");
            }
            else
            {
                if (AlbumTitle != string.Empty)
                {
                    artUrl += "&albumtitle=" + HttpContext.Current.Server.UrlEncode(AlbumTitle);
                }
            }

            // The album title doubles as the no-art text when no such text is given.
            if (NoArtText == string.Empty && AlbumTitle != string.Empty)
            {
                NoArtText = AlbumTitle;
            }

            if (NoArtText != string.Empty)
            {
                artUrl += "&noarttext=" + HttpContext.Current.Server.UrlEncode(NoArtText);
            }

            if (_ThumbnailXY > 0)
            {
                artUrl += "&xy=" + _ThumbnailXY.ToString();
            }

            if (DaysToCache != string.Empty)
            {
                artUrl += "&cd=" + DaysToCache;
            }

            // Example: Size "small", AlbumTitle "Blue", ThumbnailXy 80 and DaysToCache "7" give
            // art.ashx?size=playerpal_smallart&albumtitle=Blue&noarttext=Blue&xy=80&cd=7.
            ImageUrl  = artUrl;

            // Attributes added before base.Render land on the tag that RenderBeginTag writes.
            if (ArtWidth != string.Empty)
                writer.AddAttribute("Width", ArtWidth); 

            if (ArtHeight != string.Empty)
                writer.AddAttribute("Height", ArtHeight);

            // With AltAlbumTitle off, an empty alt is still written.
            if (AltAlbumTitle)
                writer.AddAttribute("Alt", this.AlbumTitle);
            else
                writer.AddAttribute("Alt", "");

            base.Render(writer);
        }

        public bool AltAlbumTitle
        {
            get
            {
                return _AltAlbumTitle;
            }
            set
            {
                _AltAlbumTitle = value;
            }
        }

    }
}
