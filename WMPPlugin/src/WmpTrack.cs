/*
 * Wraps one native media item as a plugin track and translates names and values between the host
 * and the player. Star ratings map to the player's 1 to 99 scale, short attribute aliases map to
 * WM/ names, and text fields such as year and track number become integers. Art paths come from
 * ArtLocator, and PlayOrderIndex finds this item in the player's current playlist by identity.
 */
using System;
using PlayerPalPlugin;
using Microsoft.MediaPlayer.Interop;


namespace WMPPlugin
{
	public class WmpTrack : MarshalByRefObject, ITrack
	{
        /// <summary>
        /// The native item that every member reads and writes; NativeTrack also hands it out for
        /// conversions back.
        /// </summary>
        private IWMPMedia wmpTrack=null;

		public WmpTrack(IWMPMedia media)
		{
			wmpTrack=media;
		}
		#region ITrack Members
        /// <summary>
        /// mappings from rating to wmp's ratings
        /// wmp ----- PlayerPal
        /// 1           1    "*"
        /// 25          2    "**"
        /// 50          3    "***"
        /// 75          4    "****"
        /// 99          5    "*****"
        /// </summary>
        public int Rating
        {
            get
            {
                // int.Parse throws on an empty, null or non-numeric UserRating. Any number other
                // than the five listed maps to 0, so 60 gives 0.
                int wmpRating = int.Parse(wmpTrack.getItemInfo("UserRating"));
                switch(wmpRating)
                {
                    case 99: return 5;
                    case 75: return 4;
                    case 50: return 3;
                    case 25: return 2;
                    case 1: return 1;
                    default: return 0;

                }
            }
            set
            {
                int wmpRating = 0;

                // Stars 0 to 5 map to 0, 1, 25, 50, 75 and 99: 3 writes "50", while 6 or -1 throws
                // ArgumentOutOfRangeException before anything is written.
                switch(value)
                {
                    case 5: wmpRating = 99;
                        break;
                    case 4: wmpRating = 75; break;
                    case 3: wmpRating = 50; break;
                    case 2: wmpRating = 25; break;
                    case 1: wmpRating = 1; break;
                    case 0: wmpRating = 0; break;

                    default: throw new ArgumentOutOfRangeException("rating");
                }

                wmpTrack.setItemInfo("UserRating", wmpRating.ToString());
            }
        }

        public int GetAttributeCountByType(string bstrType, string bstrLanguage)
        {
            throw new NotImplementedException(); 
        }

        public string GetAttributeName(int lIndex)
        {
            return wmpTrack.getAttributeName(lIndex);
        }

        public string GetItemInfo(string itemName)
        {
			// Names are lowercased first, so the aliases match in any case: AlbumTitle becomes
			// albumtitle and maps to WM/AlbumTitle, while Title is passed on as title. A null name
			// throws NullReferenceException.
			itemName=itemName.ToLower();
			string whatWeWant=itemName;
			switch(itemName)
			{
				
				
				case "albumtitle":
					whatWeWant="WM/AlbumTitle";
					break;
				case "albumartist":
					whatWeWant="WM/AlbumArtist";
					break;
				case "year":
					whatWeWant="WM/Year";
					break;
			}
			// Any name with the playerpal_ prefix is treated as a request for the art path rather
			// than for a player attribute.
			if(whatWeWant.StartsWith("playerpal_"))
			{
				return ArtLocator.FindArt(wmpTrack);
			
			}
			
			return wmpTrack.getItemInfo(whatWeWant);
        
		}

        public string GetItemInfoByAtom(int lAtom)
        {
            throw new NotImplementedException();
        }

        public object GetItemInfoByType(string bstrType, string bstrLanguage, int lIndex)
        {
            throw new NotImplementedException(); 
		}

        public string GetMarkerName(int MarkerNum)
        {
            throw new NotImplementedException(); 
		}

        public double GetMarkerTime(int MarkerNum)
        {
            return 0;
        }

        public object NativeTrack
        {
            get { return wmpTrack; }
        }

        public int Year
        {
            get
            {
                string yearVal = wmpTrack.getItemInfo("WM/Year");
                try
                {
                    // Any parse failure, including a null or empty value, gives 0 instead of an
                    // exception: "1999" gives 1999 and "" gives 0.
                    return int.Parse(yearVal);
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
				throw new NotImplementedException();
               
            }
        }

        public int TrackNumber
        {
            get 
            {

                int result = 0;
                string trackNumber=wmpTrack.getItemInfo("WM/TrackNumber");
                try
                {
                    // A value such as "3/12" does not parse and leaves result at 0, and so does a
                    // missing number.
                    result = int.Parse(trackNumber);
                }
                catch
                {
                   
                }
                return result;
                
            }
        }

        public void AddArtWorkFromFile(string filePath)
        {
            throw new NotImplementedException();
        }

        public string GetArtWorkUrl()
        {
            return ArtLocator.FindArt(wmpTrack);
            
        }

        public IArt[] Art
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        public bool IsMemberOf(IPlaylist pPlaylist)
        {
            throw new NotImplementedException(); 
        }

        public bool IsReadOnlyItem(string bstrItemName)
        {
            return true;
        }

        public void SetItemInfo(string bstrItemName, string bstrVal)
        {
            wmpTrack.setItemInfo(bstrItemName, bstrVal);
        }

        public MediaType MediaType
        {
            get
            {
                string val=wmpTrack.getItemInfo("MediaType");
				// Matching ignores case and unknown types map to Unknown; a null MediaType value
				// throws.
				switch (val.ToLower())
				{
					case "audio":
						return PlayerPalPlugin.MediaType.Audio;
					case "video":
						return PlayerPalPlugin.MediaType.Video;
					case "radio":
						return PlayerPalPlugin.MediaType.Radio;
					case "playlist":
						return PlayerPalPlugin.MediaType.Playlist;
					default:
						return PlayerPalPlugin.MediaType.Unknown;
				}
			}
           
        }   
        

		public int PlayOrderIndex
		{
			get
			{
				
				// Scans the current playlist from the top and returns the index of the first
				// identical entry, or -1 when there is no playlist or no match.
				IWMPPlaylist thePlaylist=WmpNativePlayer.Instance.currentPlaylist;
				
				if(thePlaylist!=null)
				{
					// The lock only serializes against other managed code that locks this same
					// playlist object.
					lock(thePlaylist)
					{
						for(int i=0; i<thePlaylist.count; i++)
						{
							if (thePlaylist.get_Item(i).get_isIdentical(wmpTrack)==true)
							{
								return i;
							}
						}
					}
				}
				return -1;
			}
		}
		
        public int AttributeCount
        {
            get
            {
                return wmpTrack.attributeCount;
            }
        }

        public double Duration
        {
            get { return wmpTrack.duration; }
        }

        public string DurationString
        {
            get { return wmpTrack.durationString; }
        }

        public string Title
        {
            // The read goes through GetItemInfo, where title has no alias and is passed on
            // unchanged.
            get
            {return GetItemInfo("title"); }
            set
            {wmpTrack.setItemInfo("title", value);
            }
        }

        public string Artist
        {
            get
            {
                return GetItemInfo("artist"); }
            set {
                
                wmpTrack.setItemInfo("artist", value);
            }
        }

        public string Url
        {
            // sourceURL is read directly, unlike the SourceURL attribute that ArtLocator and the
            // playlist matching read through getItemInfo.
            get { return wmpTrack.sourceURL; }
        }

        public string Genre
        {
            get { return wmpTrack.getItemInfo("Genre"); }
            set { wmpTrack.setItemInfo("Genre", value); }
        }

        public string AlbumTitle
        {
            get { return wmpTrack.getItemInfo("WM/AlbumTitle"); }
            set { wmpTrack.setItemInfo("WM/AlbumTitle", value); }
        }

        #endregion


    }
}
