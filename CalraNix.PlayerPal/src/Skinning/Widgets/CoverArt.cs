/*
 * Renders an image button whose picture comes from the art.ashx handler. Render builds the
 * handler's query string from the control's settings: the size, a fallback image and text, the
 * source (the currently playing track or an album title), the thumbnail size and the cache days.
 * It then emits sizing and alt attributes through the overridden begin tag. Most settings live in
 * view state and survive postbacks. Size, ThumbnailXy and AltAlbumTitle are plain fields, so they
 * come only from markup or from code on each request.
 */
namespace CalraNix.PlayerPal.Skinning.Widgets
{
    using System;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using PlayerPalPlugin;
    using PlayerPalPlugin.RemoteAccess;

	/// <summary>
	/// Summary description for CoverArt.
	/// </summary>
	public class CoverArt : ImageButton
	{
		/// <summary>
		/// Thumbnail edge length passed to the handler as xy; zero or less leaves the parameter
		/// out.
		/// </summary>
		private int _ThumbnailXY;
		private string _Size = "Large";
		private bool _AltAlbumTitle = true;

		public CoverArt()
		{
		}

        /// <summary>
        /// AddAttributesToRender writes the control's own attributes, and then the tag is opened.
        /// The Width, Height and Alt attributes that Render queues on the writer before calling the
        /// base end up on this same tag.
        /// </summary>
        public override void RenderBeginTag(HtmlTextWriter writer) 
        {                
            AddAttributesToRender(writer);        
            if (this.TagKey != HtmlTextWriterTag.Unknown ) 
            {
                writer.RenderBeginTag( TagKey );            
            }
            else
            {
                writer.RenderBeginTag( TagName );            
            }
        }

        public override void RenderEndTag(HtmlTextWriter writer) 
        {
            writer.RenderEndTag();
        }

        /// <summary>
        /// Text the handler shows when there is no art. If it is empty and an album title is set,
        /// Render fills it from the title.
        /// </summary>
        public string NoArtText
        {
            get
            {
                if (ViewState["NoArtText"]!=null)
                {
                    return (string)ViewState["NoArtText"];
                }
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
                if (ViewState["AlbumTitle"]!=null)
                {
                    return (string)ViewState["AlbumTitle"];
                }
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
                if (ViewState["TrackSourceUrl"]!=null) 
                {
                    return (string) ViewState["TrackSourceUrl"];
                }
                return string.Empty;
            }
            set
            {
                ViewState["TrackSourceUrl"] = value;
            }
        }

        /// <summary>
        /// Passed through unencoded as cd, so it is expected to be a plain number of days.
        /// </summary>
        public string DaysToCache
        {
            get
            {
                if (ViewState["DaysToCache"]!=null) 
                {
                    return (string) ViewState["DaysToCache"];
                }
                return string.Empty;
            }
            set
            {
                ViewState["DaysToCache"] = value;
            }
        }

        /// <summary>
        /// A skin-relative path. Render turns it into a physical server path before passing it to
        /// the handler.
        /// </summary>
        public string NoArtImageUrl
        {
            get
            {
                if (ViewState["NoArtImageUrl"]!=null)
                {
                    return (string)ViewState["NoArtImageUrl"];
                }
                return string.Empty;
            }
            set
            {
                ViewState["NoArtImageUrl"] = value;
            }
        }

        /// <summary>
        /// Only "large" and "small", in any case, select a handler size. Any other value leaves the
        /// URL empty before the parameters are appended.
        /// </summary>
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
                if (ViewState["ArtWidth"]!=null)
                {
                    return (string)ViewState["ArtWidth"];
                }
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
                if (ViewState["ArtHeight"]!=null)
                {
                    return (string)ViewState["ArtHeight"];                
                }
                return string.Empty;
            }
            set
            {
                ViewState["ArtHeight"] = value;
            }
        }

		public int ThumbnailXy
		{
			get
			{
				return this._ThumbnailXY;
			}
			set
			{
				this._ThumbnailXY = value;
			}
		}

        protected override void Render(HtmlTextWriter writer)
        {                        
            // The button is clickable only when a command name is set; otherwise it renders
            // disabled as a plain picture.
            this.Enabled = (this.CommandName.Trim().Length > 0);

			string imageUrl = string.Empty;
			switch (Size.ToLower())
			{
				case "large":
					imageUrl = "art.ashx?size=playerpal_largeart";
					break;
				case "small":                            
					imageUrl = "art.ashx?size=playerpal_smallart";
					break;
			}

            if (this.NoArtImageUrl != string.Empty)
            {
                // Resolves against the current user's skin folder, then maps to a disk path,
                // because the handler receives a file location rather than a URL.
                string url = PlayerPalUser.Settings.Skin.ResolveUrl(this.Page, this.NoArtImageUrl);
                url = HttpContext.Current.Server.MapPath(url);
                imageUrl += "&noartimageurl="+HttpContext.Current.Server.UrlEncode(url);
            }

            // The source is chosen in priority order: the current track, then an album title. When
            // TrackSourceUrl is "current" but nothing is playing, no source is sent and the handler
            // shows the no-art image.
            if (this.TrackSourceUrl.ToLower() == "current")
            {
                ITrack currentTrack = RemotePlayer.Instance.CurrentTrack;
                if (currentTrack != null)
                {
                    imageUrl += "&tracksourceurl=" + HttpContext.Current.Server.UrlEncode(currentTrack.Url);
                }
            }
            else if (this.TrackSourceUrl != string.Empty)
            {
                //Does not yet support anything other than this
                throw new Exception("Currently the only value supported in the TrackSourceUrl property is current");
            }
            else if (this.AlbumTitle != string.Empty)
            {
                // The album title is used only when no track source is set, although it still
                // feeds the no-art text below.
                imageUrl += "&albumtitle=" + HttpContext.Current.Server.UrlEncode(this.AlbumTitle);
            }

            if ((this.NoArtText==string.Empty)&&(this.AlbumTitle != string.Empty))
            {
                // This writes into view state, so the derived text persists for later postbacks
                // even if AlbumTitle changes.
                this.NoArtText = this.AlbumTitle;
            }

            if (this.NoArtText != string.Empty)
            {
                imageUrl += "&noarttext="+HttpContext.Current.Server.UrlEncode(this.NoArtText);
            }

            if (_ThumbnailXY > 0)
            {
                // For example, Size "small", AlbumTitle "Blue" and ThumbnailXy 64 give
                // art.ashx?size=playerpal_smallart&albumtitle=Blue&noarttext=Blue&xy=64.
                imageUrl +=  "&xy="+_ThumbnailXY.ToString();
            }

            if (DaysToCache != string.Empty)
            {
                imageUrl += "&cd="+DaysToCache;
            }

            this.ImageUrl = imageUrl;

            
            
            if (ArtWidth != string.Empty)
            {
                writer.AddAttribute("Width", ArtWidth);
            }

            if (ArtHeight != string.Empty)
            {
                writer.AddAttribute("Height", ArtHeight);
            }

            // When AltAlbumTitle is false, an empty Alt is still written, so the img always
            // carries an alt attribute.
            if (AltAlbumTitle)
            {
                writer.AddAttribute("Alt", AlbumTitle);
            }
            else
            {
                writer.AddAttribute("Alt", "");
            }
            
            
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
