/*
 * Exposes the Windows Media Player library to the plugin host. Every query runs against the shared
 * WmpNativePlayer instance, and the results are wrapped in WmpPlaylist or WmpTrack objects that
 * keep the native COM objects for later calls. Name lookups through PlaylistNamed feed
 * PlayerPalPlaylist and DeletePlaylist. The lazily created player is the same one WmpPlayer,
 * WmpControls and WmpSettings use, so library, playback and settings all act on one player.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Threading;
using PlayerPalPlugin;
using Microsoft.MediaPlayer.Interop;




namespace WMPPlugin
{
	/// <summary>
	/// Summary description for WmpLibrary.
	/// </summary>
	[LicenseProvider(typeof(Licensing.XmlLicenseProvider))]
	public class WmpLibrary : Licensing.LicensedMarshalByRefObject, ILibrary, IPlugin
	{
       
        
        public WmpLibrary()
            : base(typeof (WmpLibrary))
		{
			
		}

        /// <summary>
        /// Returning null gives an infinite remoting lease, so a proxy held by the host is not
        /// disconnected after idle time.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }
        #region ILibrary Members

        public ITrack Add(string trackUrl)
        {
            // The add call places the URL in the library and returns its media item, which becomes
            // the wrapped track.
            return new WmpTrack(WmpNativePlayer.Instance.add(trackUrl));
        }

        public IPlaylist GetAll()
        {
            // Only items whose MediaType is audio are included, so video, radio and playlist
            // entries are left out of GetAll and therefore out of Count.
            return new WmpPlaylist(WmpNativePlayer.Instance.mediaCollection.getByAttribute("MediaType", "audio"));
        }

        public IPlaylist GetByAlbum(string albumTitle)
        {
            IWMPPlaylist byAlbum = WmpNativePlayer.Instance.getByAlbum(albumTitle);
            return new WmpPlaylist(byAlbum);
        }

        public IPlaylist GetByAttribute(string attributeName, string attributeValue)
        {
            IWMPPlaylist byAttribute = WmpNativePlayer.Instance.getByAttribute(attributeName, attributeValue);
            return new WmpPlaylist(byAttribute);
        }

        public IPlaylist GetByAuthor(string author)
        {
            throw new NotImplementedException();
        }

        public IPlaylist GetByGenre(string genre)
        {
            throw new NotImplementedException();
        }

        public IPlaylist PlaylistNamed(string name)
        {
            
			IWMPPlaylistArray playlists = WmpNativePlayer.Instance.playlistCollection.getByName(name);
            // Several playlists can share a name; the first one found is used, and if none is
            // found the result is null rather than an empty playlist.
            if (playlists.count <= 0)
            {
                return null;
            }
            else
            {
                return new WmpPlaylist(playlists.Item(0));
            }
          
        }

        public IPlaylist NewPlaylist(string name)
        {
            return new WmpPlaylist(WmpNativePlayer.Instance.newPlaylist(name));
        }

        public IPlaylist PlayerPalPlaylist(bool createIfMissing, bool empty)
        {
            // Outcomes of the name lookup: if the playlist is missing and createIfMissing is
            // false, the result is null. If it is missing and createIfMissing is true, an empty
            // one is created. If it is found and empty is true, it is cleared, so a 12-track
            // playlist comes back with 0 items.
            string name="PlayerPal Playlist";

            IPlaylist result = PlaylistNamed(name);
            if (result == null)
            {
                if (createIfMissing)
                {
                    result=NewPlaylist(name);
                }
            }
            if (empty && result != null)
            {
                result.RemoveAllItems();
            }

            return result;
        }

        public void DeletePlaylist(string name)
        {
            IPlaylist  existingPlaylist=PlaylistNamed(name);
            if (existingPlaylist != null)
            {
                // PlaylistNamed only returns WmpPlaylist instances, so this cast yields the
                // wrapper whose native playlist is then removed from the collection.
                WmpPlaylist wmpPlaylist=existingPlaylist as WmpPlaylist;
                WmpNativePlayer.Instance.playlistCollection.remove(wmpPlaylist.NativePlaylist);
            }
        }

        public string GetArtWorkUrl(string albumTitle)
        {
            // Art is looked up beside the first track of the album only; a null or empty album
            // result gives null.
            IWMPPlaylist collection = WmpNativePlayer.Instance.mediaCollection.getByAlbum(albumTitle);
            if (collection != null && collection.count > 0)
            {
                return ArtLocator.FindArt(collection.get_Item(0));
            }
            else
            {
                return null;
            }
        }

        public string[] PlaylistNames
        {
            get
            {
                IWMPPlaylistArray playlists = WmpNativePlayer.Instance.playlistCollection.getAll();
                // The array is sized once from count and filled by index, so its order follows the
                // collection's order.
                string[] names = new string[playlists.count];
                for (int i = 0; i < playlists.count;i++ )
                {
                    names[i] = playlists.Item(i).name;
                }
                return names;
            }
        }

        public void Remove(ITrack track, bool delete)
        {
            WmpTrack windowsTrack=(WmpTrack)track;
            WmpNativePlayer.Instance.remove((IWMPMedia)windowsTrack.NativeTrack, delete);
        }

        public int Count
        {
            get
            {
                // Each read runs a new audio query through GetAll, so the count is current but is
                // not cached.
                return GetAll().Count;
            }
        }

        public IPlaylist[] Playlists
        {
          
            get
            {
                try
                {
					if(WmpNativePlayer.Instance.playlistCollection==null)
					{
						return null;
					}
					IWMPPlaylistArray arrayOfPlaylists=WmpNativePlayer.Instance.playlistCollection.@getAll();
					ArrayList playerPlayLists=new ArrayList();
					// A playlist that throws or comes back null is skipped without stopping the
					// loop, so the array can be shorter than the collection's count.
					for (int i=0; i<arrayOfPlaylists.count; i++)
					{
						try
						{
							IWMPPlaylist playlist=arrayOfPlaylists.@Item(i);
							if(playlist!=null)
							{
								playerPlayLists.Add(new WmpPlaylist(playlist));
							}
						}
						catch
						{}
					}
					// ToArray with a type argument builds a typed IPlaylist array, which the cast
					// needs; a plain ToArray would give object[] and the cast would fail.
					return (IPlaylist[])playerPlayLists.ToArray(typeof(IPlaylist));
                    
				}
				catch(Exception e)
				{
					throw new Exception("Exception was in Playlists "+e.Message);
				}
            }
            set 
            {
                throw new NotImplementedException();
            }
             
            
        }
        private bool ReadAccessGranted()
        {
            // Access counts as granted when the mode is anything but none, compared after
            // lowercasing. Only when the mode is none does evaluation reach
            // requestMediaAccessRights, which asks for read rights and returns whether they were
            // given.
            IWMPSettings2 windowsSettings = (IWMPSettings2)WmpNativePlayer.Instance.settings;
            string noAccessMode = "none";
            string currentMode = windowsSettings.mediaAccessRights.ToLower();
            return (currentMode.CompareTo(noAccessMode) !=0) || windowsSettings.requestMediaAccessRights("read");
        }


        public ArrayList GetAttributeStrings(string name, string type)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }
            // Empty strings are dropped and each value is kept once, in first-seen order: Rock,
            // empty, Rock, Jazz yields Rock, Jazz. Contains compares with Equals, so Rock and rock
            // both stay.
            IWMPStringCollection strs = WmpNativePlayer.Instance.mediaCollection.getAttributeStringCollection(name, type);
            ArrayList result = new ArrayList();
            for (int i = 0; i < strs.count; i++)
            {
                if ((strs.Item(i).Length > 0) && !result.Contains(strs.Item(i)))
                {
                    result.Add(strs.Item(i));
                }
            }
            return result;
        }

		public void Start(PlayerPalPlugin.PluginSettings settings)
		{
		}

		public void Stop()
		{
		}

		public event System.EventHandler ReloadRequested;
		#endregion
	}
    /// <summary>
    /// Summary description for WmpNativePlayer.
    /// </summary>
    public sealed class WmpNativePlayer : WindowsMediaPlayerClass
    {



        /// <summary>
        /// The single shared player instance.
        /// </summary>
        private static WindowsMediaPlayerClass _WmpClass = null;

        /// <summary>
        /// Static constructor, only one player is created and shared by all callers.
        /// </summary>
        static WmpNativePlayer()
        {
            _WmpClass = null;
        }
        /// <summary>
        /// Singleton WMP instance wrapper.
        /// </summary>
        public static WindowsMediaPlayerClass Instance
        {
            get
            {
                // The player is built on the first read and reused for every later caller, so
                // wrappers created at different times still act on the same current media and
                // playlist.
                if (_WmpClass == null)
                {
                  // The player is a COM STA object, so the thread that first reads Instance is
                  // switched to STA before creating it. This only works if the thread has not
                  // already entered an apartment; Mono refuses the change on a running thread.
                  try { Thread.CurrentThread.ApartmentState=ApartmentState.STA; } catch (ThreadStateException) { }
                  _WmpClass = new WindowsMediaPlayerClass();
                }
                return _WmpClass;
            }
        }

    }
}
