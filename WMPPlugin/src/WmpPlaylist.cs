/*
 * Wraps one native playlist and fills it from the library: URLs, genres and artists are looked up
 * in the shared media collection and the matches appended. CurrentItemIndex finds where the
 * player's current item sits in this playlist. It caches the last answer in lastItemIndexReturned,
 * so repeated calls keep returning the same entry when a track appears more than once. The two
 * PlaylistPositionOf overloads do the scanning, one by media identity for audio lists and one by
 * source URL for playlist and radio entries.
 */
using System;
using PlayerPalPlugin;
using Microsoft.MediaPlayer.Interop;


namespace WMPPlugin
{
	/// <summary>
	/// Summary description for WmpPlaylist.
	/// </summary>
    public class WmpPlaylist : MarshalByRefObject, IPlaylist
    {
        #region fields

        IWMPPlaylist wmpPlaylist = null;
		/// <summary>
		/// Public cache of the last CurrentItemIndex answer. It is -1 after a miss, and it is
		/// reused only while it is in range and its entry is still identical to the current media.
		/// </summary>
		public int lastItemIndexReturned=0;
		
		#endregion

		public WmpPlaylist(IWMPPlaylist playlist)
		{
			wmpPlaylist=playlist;
		}

		#region IPlaylist Members

		public void AddTrack(string url)
		{
            // Only the first library item with that source URL is appended; an unknown URL adds
            // nothing and raises no error.
            IWMPPlaylist result = WmpNativePlayer.Instance.mediaCollection.getByAttribute(WmpAttributes.SOURCE_URL,url);
            if (result != null && result.count > 0)
            {
                wmpPlaylist.appendItem(result.get_Item(0));
            }
        }

        public void AddTracks(string[] urls)
        {
            foreach (string url in urls)
            {
                // Each URL is resolved on its own, so missing ones are skipped while the rest are
                // still appended in order.
                IWMPPlaylist result = WmpNativePlayer.Instance.mediaCollection.getByAttribute(WmpAttributes.SOURCE_URL, url);
                if (result != null && result.count > 0)
                {
                    wmpPlaylist.appendItem(result.get_Item(0));
                }
            }
        }

        public void RemoveAllItems()
        {
            wmpPlaylist.clear();
        }

        public string GetItemInfo(string name)
        {
            return wmpPlaylist.getItemInfo(name);
        }

        public void InsertItem(int lIndex, ITrack pTrack)
        {
            throw new NotSupportedException();
        }

        public void MoveItem(int lIndexOld, int lIndexNew)
        {
            throw new NotSupportedException();
        }

        public void RemoveItem(ITrack pTrack)
        {
            wmpPlaylist.removeItem(WmpConversions.NativeTrack(pTrack));
        }

        public void SetItemInfo(string bstrName, string bstrValue)
        {
            wmpPlaylist.setItemInfo(bstrName, bstrValue);
        }

        public int AttributeCount
        {
            get
            {
                return wmpPlaylist.attributeCount;
            }
        }

        public int CurrentItemIndex()
        {

            // An empty or null playlist gives -1; otherwise the whole range from 0 to count is
            // searched, with finish exclusive.
            if (wmpPlaylist == null || wmpPlaylist.count <= 0)
            {
                return -1;
            }
            else
            {
                return CurrentItemIndex(0, wmpPlaylist.count);
            }
        }


        public int CurrentItemIndex(int start, int finish)
        {

            if (wmpPlaylist == null || wmpPlaylist.count <= 0)
            {
                return -1;
            }
            // The cached index wins only if it is in bounds, something is playing, and the entry
            // at that index is identical to the current media. For example, with A, B, A and 2
            // cached while item 2 still matches, 2 is returned, although a scan from 0 could stop
            // at 0 first.
            if (lastItemIndexReturned >= 0 && lastItemIndexReturned < wmpPlaylist.count && WmpNativePlayer.Instance.currentMedia != null && wmpPlaylist.get_Item(lastItemIndexReturned).get_isIdentical(WmpNativePlayer.Instance.currentMedia) == true)
            {
                //If we were asked for the position before then we look near it for a media match just in case there are reapeating entrys
                return lastItemIndexReturned;
            }
            else
            {
                //Otherwise we need to take a snapshot of the Uri as the reference and
                //loop round the playlist seen in the current context for a media match

                IWMPMedia topItem = wmpPlaylist.get_Item(0);
                // The first entry's MediaType picks the matching strategy for the whole list; a
                // type other than audio, playlist or radio leaves position at -1.
                string currentMediaType = topItem.getItemInfo("MediaType");
                int position = -1;

                if (currentMediaType == "audio")
                {
                    // Audio lists compare entries with the player's current item by identity, so
                    // duplicate URLs do not confuse the match.
                    position = PlaylistPositionOf(WmpNativePlayer.Instance.currentItem, start, finish);

                }
                if (currentMediaType == "playlist" || currentMediaType == "radio")
                {
                    // Playlist and radio lists are matched by the current playlist's SourceURL
                    // instead.
                    position = PlaylistPositionOf(WmpNativePlayer.Instance.currentPlaylist.getItemInfo("SourceURL"), start, finish);
                }
                // A miss caches -1, which the bounds check above skips.
                lastItemIndexReturned = position;
                return position;
            }
            
        }

        public bool IsReadOnly
        {
            get
            {
                return false;
            }
        }

        private int PlaylistPositionOf(string sourceUrl, int start, int finish)
        {
            // The string comparison is ordinal and case-sensitive; the first entry from start to
            // finish - 1 with the same URL wins.
            for (int index = start; index < finish; index++)
            {
                IWMPMedia media = wmpPlaylist.get_Item(index);
                string currentUrl = media.getItemInfo("SourceURL");
                if (currentUrl == sourceUrl)
                {
                    return index;
                }
            }
            return -1;
        }

        /// <summary>
        /// Heres the heart of the robust version, we make sure we don't incorrectly identify playlsit position when we have duplicated an existing track.
        /// </summary>
        /// <param name="currentMedia">the current mediaObject</param>
        /// <param name="start">start position in a scope</param>
        /// <param name="finish">finish position in a scope</param>
        private int PlaylistPositionOf(IWMPMedia currentMedia, int start, int finish)
        {
            for (int index = start; index < finish; index++)
            {
                IWMPMedia media = wmpPlaylist.get_Item(index);
                // Returns the first identical entry in the range, so it is the cache in
                // CurrentItemIndex that tells later duplicates apart.
                if (media.get_isIdentical(currentMedia) == true)
                {
                    return index;
                }
           }
            return -1;
        }

        public string GetAttributeName(int index)
        {
            return wmpPlaylist.get_attributeName(index);
        }

        public void SortBy(string attributeCalled)
        {
            // Writing SortAttribute has the player reorder the playlist by that attribute; no
            // sorting happens in this code.
            wmpPlaylist.setItemInfo("SortAttribute", attributeCalled);
        }

        public int Count
        {
            get
            {
                // A wrapper around a null native playlist reports 0 items.
                if (wmpPlaylist == null)
                {
                    return 0;
                }
                
                    return wmpPlaylist.count;
                
                
            }
        }

        public void AddGenre(string genre)
        {
            IWMPPlaylist genrePlaylist=WmpNativePlayer.Instance.mediaCollection.getByGenre(genre);
            // Every library item returned for the genre is appended, in the order the collection
            // gives them.
            for (int i = 0; i < genrePlaylist.count;i++ )
            {
                wmpPlaylist.appendItem(genrePlaylist.get_Item(i));
            }
        }


        public void AddArtist(string artist)
        {
            IWMPPlaylist artistPlaylist = WmpNativePlayer.Instance.mediaCollection.getByAuthor(artist);
            for (int i = 0; i < artistPlaylist.count; i++)
            {
                wmpPlaylist.appendItem(artistPlaylist.get_Item(i));
            }
        }

        /// <summary>
        /// "WMP/Year",Year
        /// </summary>
        public void AddYear(string year)
        {
			throw new NotImplementedException("There is a bug in the WMP SDK for adding the field WMP/Year, hence this don't work!");
        }

        public bool IsIdentical
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        public ITrack this[int lIndex]
        {
            get
            {
                // Each access makes a new WmpTrack, so two reads of one index give different
                // wrapper objects.
                return new WmpTrack(wmpPlaylist.get_Item(lIndex));
            }
        }

        public string Name
        {
            get
            {
                return wmpPlaylist.name;
            }
            set
            {
                wmpPlaylist.name = value;
            }
        }

        public IWMPPlaylist NativePlaylist
        {
            get { return wmpPlaylist; }
            
        }

        #endregion
    }
}
