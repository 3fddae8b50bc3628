using System;
using System.Data;
using System.ComponentModel;
using System.ComponentModel.Design;

using PlayerPalPlugin;
using Licensing;
using System.Diagnostics;

using iTunesLib;

namespace iTunes
{
	public class iTunesApplicationManager : IDisposable
	{
		private static iTunesAppClass _realiTunes = null;
        static NLog.Logger  logger = NLog.LogManager.GetLogger("iTunesApplicationManager");

		public static bool _PluginsReloaded = true;
		private bool disposed = false;
		public iTunesApplicationManager()
		{
		}

        public static bool PluginsReloaded
        {
            get { return _PluginsReloaded; }
            set { _PluginsReloaded = value; }
        }
        static bool _iTunesDisabled = false;
		private static void _realiTunes_OnAboutToPromptUserToQuitEvent()
		{
            logger.Info("Event iTunes OnAboutToPromptUserToQuitEvent");
			// iTunes is going to quit. Release our iTunes instance
            HandyObjects.Com.ComUtility.ReleaseComObject(_realiTunes);
			GC.Collect();       // to get rid of them for sure
            logger.Info("Released iTunes and called GC.Collect");

            if (iTunesQuitting != null)
                iTunesQuitting(null, EventArgs.Empty);
        }
		
		private static string GetiTunesPath()
		{
			string iTunesPath=string.Empty;
			Microsoft.Win32.RegistryKey RegKey;

			RegKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\App Paths\\iTunes.exe"); 

			if (RegKey != null) 
			{ 
				iTunesPath = (string) RegKey.GetValue("");
			}
			else
			{
				string regRoot = @"SOFTWARE\Apple Computer, Inc.\iPod\RegisteredApps";
				RegKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(regRoot); 
				if (RegKey != null)
				{
					// Get all the subkeys
					string[] appKeys=RegKey.GetSubKeyNames();
					foreach(string appKey in appKeys)
					{
						Microsoft.Win32.RegistryKey appKeyObj = RegKey.OpenSubKey(appKey);

						if (appKeyObj != null)
						{
							string exeFolder = (string)appKeyObj.GetValue("path");
							// just to see what is in the key, not used for anything specific
							string[] valueNames = appKeyObj.GetValueNames();

							if ((exeFolder != null) && (exeFolder != string.Empty) && (exeFolder.ToLower().IndexOf("itunes.exe") > -1))
							{
								iTunesPath = exeFolder;
								break;
							}
						}
					}
				}
			}

			if (iTunesPath==null) 
				throw new Exception("Unable to find iTunes exe on the machine.");

            if (!System.IO.File.Exists(iTunesPath))
            {
                logger.Error("Found iTunes path of " + iTunesPath + " in registry, but does not exist at that path.");
                throw new Exception("Unable to find iTunes.  Check PlayerPal logs for details.");
            }
			return iTunesPath;
		}

		/// <summary>
		/// The one iTunes application object, created on first use with its events wired.
		/// </summary>
		public static iTunesAppClass GetiTunes()
		{
			if (_realiTunes == null)
			{
				_realiTunes = new iTunesAppClass();
				_realiTunes.OnAboutToPromptUserToQuitEvent += _realiTunes_OnAboutToPromptUserToQuitEvent;
				_realiTunes.OnPlayerPlayEvent += _realiTunes_OnPlayerPlayEvent;
				_realiTunes.OnPlayerStopEvent += _realiTunes_OnPlayerStopEvent;
				_realiTunes.OnCOMCallsDisabledEvent += _realiTunes_OnCOMCallsDisabledEvent;
				_realiTunes.OnCOMCallsEnabledEvent += _realiTunes_OnCOMCallsEnabledEvent;
			}
			return _realiTunes;
		}

		/// <summary>
		/// Creates a user playlist and, when asked, selects it in the browser window, where Play
		/// finds it while no track is current.
		/// </summary>
		public static IITPlaylist MakeITunesBrowsePlaylist(string name, bool select)
		{
			iTunesAppClass pane = GetiTunes();
			IITPlaylist playlist = pane.CreatePlaylist(name);
			if (select)
				pane.BrowserWindow.SelectedPlaylist = playlist;
			return playlist;
		}

        public static event EventHandler iTunesQuitting;
        public static event EventHandler iTunesTrackChanged;
        

		protected void Dispose (bool disposing)
		{
			disposed = true;
		}

		public void Dispose ()
		{
			Dispose (true);
			GC.SuppressFinalize (this);
		}

		private static void _realiTunes_OnPlayerPlayEvent(object iTrack)
		{
            if (iTunesTrackChanged != null)
                iTunesTrackChanged(null, EventArgs.Empty);
        }

		private static void _realiTunes_OnPlayerStopEvent(object iTrack)
		{
            if (iTunesTrackChanged != null)
                iTunesTrackChanged(null, EventArgs.Empty);
        }
		private static void _realiTunes_OnCOMCallsDisabledEvent(ITCOMDisabledReason reason)
		{
			_iTunesDisabled = true;
		}
		private static void _realiTunes_OnCOMCallsEnabledEvent()
		{
			_iTunesDisabled = false;
		}

	}

	public class iTunesControls :  MarshalByRefObject, PlayerPalPlugin.IControls
	{
        static NLog.Logger  logger = NLog.LogManager.GetLogger("iTunesControls");

		public iTunesControls()
		{
		}

        public ITrack CurrentTrack
        {
            get
            {
                iTunesAppClass pane = iTunesApplicationManager.GetiTunes();
                return new iTunesTrack (pane.CurrentTrack);
            }
            set
            {
                iTunesTrack iTrack = value as iTunesTrack;
                if (iTrack != null)
                {
                    IITTrack track = iTrack.NativeTrack as IITTrack;
                    if (track != null)
                        track.Play();
                }

            }
        }

		public double CurrentPosition
		{
			get { 

                iTunesAppClass pane = iTunesApplicationManager.GetiTunes();
				return pane.PlayerPosition; 
			}
			set { 
                iTunesAppClass pane = iTunesApplicationManager.GetiTunes();
				pane.PlayerPosition = (int)value; }
		}

		public string CurrentPositionString
		{
			get 
			{ 
                iTunesAppClass pane = iTunesApplicationManager.GetiTunes();

				System.Int32 nTime = pane.PlayerPosition; 

				return nTime.ToString();

			}
		}

		public string CurrentPositionTimecode
		{
			get 
			{ 
				throw new NotSupportedException();
			}
			set
			{
				throw new NotSupportedException();
			}
		}

		public bool IsAvailable
		{
			get { 
				throw new NotSupportedException(); }
		}


		public void FastForward()
		{
			throw new NotSupportedException();
		}


		public void FastReverse()
		{
			throw new NotSupportedException();
		}


		public void Next()
		{
            iTunesAppClass pane = iTunesApplicationManager.GetiTunes();
			pane.NextTrack();
		}

		public void Pause()
		{
            iTunesAppClass pane = iTunesApplicationManager.GetiTunes();

			pane.Pause();

		}

		public void Play()
		{
            iTunesAppClass pane = iTunesApplicationManager.GetiTunes();

			IITTrack currentTrack = null;

			try
			{
				currentTrack = pane.CurrentTrack;
			}
			catch (Exception ex)
			{
				logger.DebugException("Unable to play track", ex);
				// Do nothing
			}

			try
			{ 
				if (currentTrack!=null)
				{
					// There is a current track so we just play it
					pane.Play();
				}
				else
				{
					// No current track so we play the first track in the playlist
					IITPlaylist currentPlaylist = iTunesPlaylist.CurrentPlaylist(pane);
					if (currentPlaylist.Tracks.Count > 0)
					{
						currentPlaylist.PlayFirstTrack();
					}
				}
			}
			catch(Exception ex)
			{
				logger.ErrorException("Unable to play track", ex);
			}
		}
		public void PlayItem(ITrack track)
		{
			throw new NotSupportedException();
		}

		public void Previous()
		{
            iTunesAppClass pane = iTunesApplicationManager.GetiTunes();

			pane.PreviousTrack();
		}


		public void Step(int lStep)
		{
			throw new NotSupportedException();
		}

		public void Stop()
		{
            iTunesAppClass pane = iTunesApplicationManager.GetiTunes();
			pane.Stop();

		}

	}


	#region PlayerPalILibrary Implementation

	[LicenseProvider(typeof(XmlLicenseProvider))]
	public class iTunesLibrary : LicensedMarshalByRefObject, PlayerPalPlugin.ILibrary, IPlugin
	{
        static NLog.Logger  logger = NLog.LogManager.GetLogger("iTunesLibrary");

		public override object InitializeLifetimeService()
		{
			return null;
		}


		private bool disposed=false;

		public iTunesLibrary()
			:base(typeof(iTunesLibrary))
		{
		}


		// Implements the IDisposable pattern

		~iTunesLibrary()
		{
			Dispose( false );
		}


		#region Interface ILibrary

		public ITrack Add(string trackUrl)
		{
			throw new NotSupportedException();
		}

		public void Remove(ITrack track, bool delete)
		{
			throw new NotSupportedException();
		}

		public int Count
		{
			get 
			{ 
                iTunesAppClass pane = iTunesApplicationManager.GetiTunes();

				IITPlaylist pl = null;
				IITTrackCollection tracks = null;

				if (pane==null) 
					return 0;

				pl = pane.LibraryPlaylist;
				tracks = pl.Tracks;

				return tracks.Count;
			}
		}

		public IPlaylist[] Playlists
		{
			get 
			{ 

                iTunesAppClass pane = iTunesApplicationManager.GetiTunes();

				if (pane==null) 
					return null;

				IITLibrarySource lib = pane.LibrarySource;

				IITPlaylistCollection playlists = lib.Playlists;
				IPlaylist[] playlistArray = new IPlaylist[playlists.Count];

				int i = 0;
				foreach (iTunesLib.IITPlaylist playlist in playlists)
				{
					IPlaylist playListAdapter = new iTunesPlaylist(playlist);
					playlistArray[i] = playListAdapter;
					i++;
				}

                return playlistArray;
			}
			set { 
				throw new NotSupportedException();
			}
		}

		public PlayerPalPlugin.IPlaylist GetAll()
		{
            iTunesAppClass pane = iTunesApplicationManager.GetiTunes();

			IITLibraryPlaylist pl = null;

			pl = pane.LibraryPlaylist;

			if (pane!=null) 
				return new iTunesPlaylist(pl);

			return null;
		}

		public PlayerPalPlugin.IPlaylist GetByAlbum(string albumTitle)
		{
			throw new NotSupportedException();
		}

		public PlayerPalPlugin.IPlaylist GetByAttribute(string attributeName, string attributeValue)
		{
			throw new NotSupportedException();
		}

		public PlayerPalPlugin.IPlaylist GetByAuthor(string author)
		{
			throw new NotSupportedException();
		}

		public PlayerPalPlugin.IPlaylist GetByGenre(string genre)
		{
			throw new NotSupportedException();
		}

		public PlayerPalPlugin.IPlaylist PlaylistNamed(string name)
		{
            iTunesAppClass pane = iTunesApplicationManager.GetiTunes();

			IITPlaylistCollection playlists = null;
			if (pane==null) 
				return null;

			IITLibrarySource lib = pane.LibrarySource;
			playlists = lib.Playlists;


			IITPlaylist pl = playlists.get_ItemByName(name);

			if (pl != null) 
				return new iTunesPlaylist(pl);
			else 
				return null;
		}

		public PlayerPalPlugin.IPlaylist NewPlaylist(string name)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Creates a playlist in the root of the tree that can be used by the PlayerPal
		/// To find your standard "party mix", use PlaylistNamed() and a known string
		/// </summary>
		/// <param name="createIfMissing">If true, then create a new empty playlist if it doesn't exist</param>
		/// <param name="empty">If true, empty the playlist before use</param>
		public IPlaylist PlayerPalPlaylist(bool createIfMissing, bool empty)
		{

            iTunesAppClass pane = iTunesApplicationManager.GetiTunes();

			if (pane==null) 
				return null;

		
			string PLAYER_PAL_PLAYLIST = "PlayerPal Playlist";

			IPlaylist playerPlaylist = this.PlaylistNamed(PLAYER_PAL_PLAYLIST);

			if ((playerPlaylist==null)&&(createIfMissing==true)) 
			{
				playerPlaylist = new iTunesPlaylist(iTunesApplicationManager.MakeITunesBrowsePlaylist(PLAYER_PAL_PLAYLIST, true));

			}
			else if (playerPlaylist != null)
			{
				if (empty)
				{
					this.DeletePlaylist(playerPlaylist.Name);
					// It should be possible to use playerPlaylist.RemoveAllItems()
					// but it didn't work for me, so we'll just create a new one.
					playerPlaylist = new iTunesPlaylist(iTunesApplicationManager.MakeITunesBrowsePlaylist(PLAYER_PAL_PLAYLIST, true));
				}
			}

			return playerPlaylist;
		}



		public void DeletePlaylist(string name)
		{
            IPlaylist playlist = this.PlaylistNamed(name);
			iTunesPlaylist realPlaylist = playlist as iTunesPlaylist;

			IITPlaylist nativePlaylist = null;
			ITPlaylistKind kind = ITPlaylistKind.ITPlaylistKindUser;
			nativePlaylist = realPlaylist._NativePlaylist;

			bool throwException = false;
			if (nativePlaylist.Kind != kind)
				throwException = true;
			else
				nativePlaylist.Delete();


			if (throwException == true)
			{
				throw new System.Exception("Playlist " + name + " will not be deleted as it is not a user playlist.  This is a PlayerPal safety measure.");
			}
		}

		public string GetArtWorkUrl(string albumTitle)
		{
            iTunesAppClass pane = iTunesApplicationManager.GetiTunes();

			IITPlaylist playlist = null;
			IITTrackCollection trackCollection=null;

            ITPlaylistSearchField silly = ITPlaylistSearchField.ITPSFieldAlbums;// for some reason must put in field var
			playlist = pane.LibraryPlaylist;
			trackCollection = playlist.Search(albumTitle, silly );

			string artUrl=null;

			albumTitle = albumTitle.ToLower();

			// Test each hit after dumping if it is a real album name match to the searched for album
			for (int i=1; trackCollection != null && i <= trackCollection.Count;++i)
			{
				IITTrack track = trackCollection[i];
				iTunesTrack iTrack = new iTunesTrack(track);
				string hitAlbum = iTrack.AlbumTitle.ToLower();
				artUrl = iTrack.GetArtWorkUrl();
				if ((artUrl != string.Empty ) && (artUrl != null))
				{
					if (hitAlbum.CompareTo(albumTitle) == 0)
					{
						break;
					}
				}
			}

			return artUrl;
		}

        public string[] PlaylistNames
        {
            get { throw new NotSupportedException(); }
        }

        public System.Collections.ArrayList GetAttributeStrings(string attributeName, string mediaType)
        {
            throw new NotSupportedException();
        }

        #endregion

        #region IMarshalByRefObject Implementation

        #endregion

        #region Dispose Pattern

		protected void Dispose (bool disposing)
        {
            base.Dispose(disposing);
            disposed = true;
        }

        public new void Dispose ()
        {
			base.Dispose();
            Dispose (true);
            GC.SuppressFinalize (this);
        }
        #endregion
        #region Lifetime Implementation

        #endregion
        #region PlayerPalPlugin.IPlugin

        public void Start(PlayerPalPlugin.PluginSettings settings)
        {
            iTunesApplicationManager.PluginsReloaded = settings.IsReload;
        }
        public void Stop()
        {
            // do nothing - plugin will be unloaded later
            Trace.WriteLine("iTunesLibrary plugin shutdown doing nothing");
        }

        public event EventHandler ReloadRequested;

		#endregion

    }

	#endregion

	#region PlayerPalPlugin.IPlayer

	[Serializable] 
	public class iTunesPlayer : LicensedMarshalByRefObject, PlayerPalPlugin.IPlayer, IPlugin
	{
        iTunesAppClass _iTunes = null;

		public override object InitializeLifetimeService()
		{
			return null;
		}


		private iTunesControls _Controls=null;
		private iTunesSettings _Settings=null;
		public int _AutoStopTrackCount=0;
		private bool disposed=false;


		public iTunesPlayer()
			:base(typeof(iTunesPlayer))
		{
		}


		#region PlayerPalPlugin.IPlayer Members

		public IControls Controls
		{
			get 
			{ 
				return _Controls;
			}
		}

		public ITrack CurrentTrack
		{ 
			get
			{ 
                iTunesAppClass pane = iTunesApplicationManager.GetiTunes();

				if (pane == null) 
					return null;

				if (pane.CurrentTrack == null)
					return null;

                return new iTunesTrack(pane.CurrentTrack);
			}
			set 
			{ 

                iTunesTrack iTrack = value as iTunesTrack;
                IITTrack track = iTrack.NativeTrack as IITTrack;


				if (track != null)
					track.Play();

			}
		}

        public IPlaylist CurrentPlaylist
		{
			get 
			{ 
				iTunesAppClass pane = iTunesApplicationManager.GetiTunes();

                return new iTunesPlaylist(iTunesPlaylist.CurrentPlaylist(pane));
			}
			set
			{
				iTunesAppClass pane = iTunesApplicationManager.GetiTunes();
				// Null leaves the player on the "PlayerPal Playlist", emptied and selected.
				iTunesPlaylist playlist = (value ?? new iTunesLibrary().PlayerPalPlaylist(true, true)) as iTunesPlaylist;
				if (playlist == null)
					return;
				// iTunes plays from the current track's playlist, so a track of another playlist is
				// stopped; Play then starts the selected one.
				if (pane.CurrentTrack != null && pane.CurrentTrack.Playlist != playlist._NativePlaylist)
					pane.Stop();
				pane.BrowserWindow.SelectedPlaylist = playlist._NativePlaylist;
			}
		}

		public PlayState PlayState
		{
			get 
			{ 
                iTunesAppClass pane = iTunesApplicationManager.GetiTunes();

				switch(pane.PlayerState)
				{
					case ITPlayerState.ITPlayerStatePlaying:
						return PlayState.Playing;
					case ITPlayerState.ITPlayerStateStopped:
						return PlayState.Stopped;
					case ITPlayerState.ITPlayerStateFastForward:
						return PlayState.FastForward;
					case ITPlayerState.ITPlayerStateRewind:
						return PlayState.Rewind;
				}
				return PlayState.Other;
			}
		}

		public ISettings Settings
		{
			get 
			{ 
				return _Settings;
			}
		}

		public string Url
		{
			get 
			{ 
				throw new NotSupportedException();
			}
			set { 
				throw new NotSupportedException();
			}
		}

		public IPlaylist NewPlaylist(string name, string url)
		{
			throw new NotSupportedException();
		}

		public IPlaylist MediaCollectionByName(string playlistName)
		{
			throw new NotSupportedException();
		}

		#endregion

		public int AutoStopTrackCount
		{
			get
			{
				return _AutoStopTrackCount;
			}
			set 
			{ 
				if (value < 0)
					throw new ArgumentException("Track count cannot be less than 0");

				_AutoStopTrackCount = value;
			}
		}


		// Implements the IDisposable pattern

		~iTunesPlayer()
		{
				Dispose( false );
		}

		protected void Dispose (bool disposing)
		{
			disposed = true;
		}

		public new void Dispose ()
		{
			Dispose (true);
			GC.SuppressFinalize (this);
		}


		#region PlayerPalPlugin.IPlugin

        public void Start(PlayerPalPlugin.PluginSettings settings)
        {
            iTunesApplicationManager.PluginsReloaded = settings.IsReload;

            iTunesApplicationManager.iTunesQuitting += new EventHandler(iTunesApplicationManager_iTunesQuitting);
            iTunesApplicationManager.iTunesTrackChanged += new EventHandler(iTunesApplicationManager_iTunesTrackChanged);
            _Controls = new iTunesControls();
            _Settings = new iTunesSettings();
        }
        public void Stop()
        {
            // do nothing - plugin will be unloaded later
            Trace.WriteLine("iTunesPlayer plugin shutdown doing nothing");
        }

        public event EventHandler ReloadRequested;

		#endregion

        void iTunesApplicationManager_iTunesQuitting(object sender, EventArgs e)
        {
            ReloadRequested(null, EventArgs.Empty);
        }
        void iTunesApplicationManager_iTunesTrackChanged(object sender, EventArgs e)
        {
            iTunesAppClass pane = iTunesApplicationManager.GetiTunes();
            if (pane == null) 
                return;
            if (AutoStopTrackCount > 0)
            {
                AutoStopTrackCount -= 1;
                if (AutoStopTrackCount == 0)
                {
                    if (pane != null)
                        pane.Stop();
                }
            }
        }


    }
	#endregion

	public class iTunesPlaylist : MarshalByRefObject, IPlaylist
	{
        static NLog.Logger logger = NLog.LogManager.GetLogger("iTunesPlaylist");

		public iTunesLib.IITPlaylist _NativePlaylist=null;
		public ObjectID _ObjectID=null;

		private bool disposed=false;
		public bool IsReadOnly
		{
			get 
			{ 
				return InternalIsReadOnly(false);
			}
		}

		public int CurrentItemIndex()
		{
            iTunesAppClass pane = iTunesApplicationManager.GetiTunes();

			IITTrack track = pane.CurrentTrack;

			if (track == null)
				return -1;
			else
				return track.PlayOrderIndex - 1;
		}


		public int CurrentItemIndex(int start, int finish)
		{
			throw new NotSupportedException();
		}

		public iTunesPlaylist(IITPlaylist playlist)
		{
			_NativePlaylist = playlist;
		}


		public int AttributeCount
		{
			get { throw new NotSupportedException(); }
		}

		public int Count
		{
			get 
			{ 
				if (_NativePlaylist.Tracks == null) 
					return 0;

				return _NativePlaylist.Tracks.Count;
			}
		}

		public bool IsIdentical
		{
			get { throw new NotSupportedException(); }
		}

		public PlayerPalPlugin.ITrack this[int lIndex]
		{
			get { 

				// Yes, this is dirty, but the native playlist object uses 1 as the first index rather than 0
				lIndex ++; 

				IITTrack track = _NativePlaylist.Tracks.get_ItemByPlayOrder(lIndex);
				if (track == null)
					return null;

                return new iTunesTrack(track);
			}
		}

		public string Name
		{
			get 
			{ 
				return _NativePlaylist.Name;
			}
			set 
			{ 
				_NativePlaylist.Name = value;
			}
		}

		public void AddTrack(string url)
		{
			try
			{
				InternalIsReadOnly(true);

				IITUserPlaylist userPlaylist = _NativePlaylist as IITUserPlaylist;
				userPlaylist.AddFile(url);

			}
			catch (ArgumentException ae)
			{
				logger.ErrorException("IITUserPlaylist disliked url: " + url, ae);
				// Do nothing
				// Not sure why, but some playlists don't like certain urls.
			}
		}

		public void AddTracks(string[] urls)
		{
			InternalIsReadOnly(true);

			if (urls.Length > 0)
			{
				IITUserPlaylist userPlaylist = _NativePlaylist as IITUserPlaylist;

				object urlForPlaylistParm = urls;
				userPlaylist.AddFiles(ref urlForPlaylistParm);
			}
		}

		/// <summary>
		/// This is the only way i have found to empty a playlist.  
		/// There is a Kind of playlist called a Party Shuffle, which 
		/// ordinarily has no Playlist.RemoveAllItems or other way to remove 
		/// the last track in a playlist that uses Party Shuffle.
		/// </summary>
		public void RemoveAllItems()
		{
			InternalIsReadOnly(true);

			int trackCount = _NativePlaylist.Tracks.Count;

			// Go backwards to play nice with iTunes
			for (int i = trackCount; i >= 1; i--)
			{
				_NativePlaylist.Tracks[i].Delete();
			}
		}

		public string GetItemInfo(string name)
		{
			throw new NotSupportedException();
		}

		public void InsertItem(int lIndex, ITrack track)
		{
			throw new NotSupportedException();
		}

		public void MoveItem(int lIndexOld, int lIndexNew)
		{
			throw new NotSupportedException();
		}

		public void RemoveItem(ITrack track)
		{
			InternalIsReadOnly(true);

			IITUserPlaylist userPlaylist = _NativePlaylist as IITUserPlaylist;

			if (userPlaylist != null)
			{
				IITTrack realTrack = userPlaylist.Tracks.get_ItemByName(track.Title);
				realTrack.Delete();

			}
		}

		public void SetItemInfo(string itemName, string itemValue)
		{
			throw new NotSupportedException();
		}

		public void AddGenre(string genre)
		{
			InternalIsReadOnly(true);

            AddSearchResultTracks (genre, ITPlaylistSearchField.ITPSFieldAll);
		}


		public void AddArtist(string artistName)
		{
			InternalIsReadOnly(true);

            AddSearchResultTracks (artistName, ITPlaylistSearchField.ITPSFieldArtists);
		}

		private void AddSearchResultTracks(string searchText, ITPlaylistSearchField fieldsToSearch)
		{
            iTunesAppClass pane = iTunesApplicationManager.GetiTunes();

			IITTrackCollection coll = null;

			IITUserPlaylist userPlaylist = _NativePlaylist as IITUserPlaylist;

			if (pane==null) 
				return;

			coll = pane.LibraryPlaylist.Search(searchText, fieldsToSearch);

			if (coll == null)
			{
                logger.Log(NLog.LogLevel.Info, "Searched iTunes for " + searchText + " with field spec " + fieldsToSearch + " but found nothing.");
				return;
			}

			foreach (object theOneTrack in  coll)
			{
                Object theOneTrackObj = theOneTrack;
                userPlaylist.AddTrack(ref theOneTrackObj);
			}

		}

		public void AddYear(string year)
		{
			InternalIsReadOnly(true);

            AddSearchResultTracks(year, ITPlaylistSearchField.ITPSFieldAll);
		}

		public string GetAttributeName(int lIndex)
		{
			throw new NotSupportedException();
		}

		public void SortBy(string attributeCalled)
		{
			throw new NotSupportedException();
		}


		public static IITPlaylist CurrentPlaylist(iTunesApp iTunesApp)
		{
			IITPlaylist iTunesPlaylist = null;
			if (iTunesApp.CurrentTrack != null) 
			{
				iTunesPlaylist = iTunesApp.CurrentTrack.Playlist;
			}
			else 
			{
				iTunesPlaylist = iTunesApp.BrowserWindow.SelectedPlaylist;
			}	
			return iTunesPlaylist;
		}

		/// <summary>
		/// We can store a playlist in the iTunes XML file as long as we do not edit the contents
		/// Since we are adding and deleting tracks, the PlayerPal is going to stop things regularly 
		/// </summary>
		/// <param name="throwIfReadOnly"></param>
		private bool InternalIsReadOnly(bool throwIfReadOnly)
		{
			bool isReadOnly = true;
			string extra = "";

			// Empty playlists of user only...
			// Sometimes other types save as empty, sometimes they do not
			IITUserPlaylist userPlaylist = _NativePlaylist as IITUserPlaylist;
			if (userPlaylist != null)
			{
				if (userPlaylist.Smart) 
				{
					extra = "as it is a smart playlist";
				}
				else
				{
					if ( (userPlaylist.SpecialKind == ITUserPlaylistSpecialKind.ITUserPlaylistSpecialKindNone) ||
						(userPlaylist.SpecialKind ==  ITUserPlaylistSpecialKind.ITUserPlaylistSpecialKindPartyShuffle) )
					{
						// The SpecialKindNone type is the one we are looking for to call a playlist Non-Smart.  Also
						// ok SpecialKindPartyShuffe, but i cannot remove tracks from that object, so it is only like non-special
						isReadOnly = false;
					}
					else
					{
						// Be specific about our reasons for denying Read/Write since we cannot be 100 percent sure
						extra = "as it is of type" + userPlaylist.SpecialKind.ToString();
					}
				}
			}

			if (isReadOnly)
			{
				if (throwIfReadOnly)
				{
					System.Text.StringBuilder builder = new System.Text.StringBuilder();
					builder.Append("Adding or deleting from the playlist named ");
					builder.Append(_NativePlaylist.Name);
					builder.Append(" is not enabled in PlayerPal");
					if (extra.Length > 0)
					{
						builder.Append(" ");
						builder.Append(extra);
					}
					builder.Append(".");

					throw new PlayerPalPlugin.WarningException(builder.ToString());
				}
			}

			return isReadOnly;
		}

		// Implements the IDisposable pattern

		~iTunesPlaylist()
		{
			Dispose(false);
		}

		protected void Dispose(bool disposing)
		{
			disposed = true;
		}

		public new void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

	}


	#region ISettings Implementation

	[Serializable] 
	public class iTunesSettings : MarshalByRefObject, ISettings
	{
        #region Properies
        public bool AutoStart
        {
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }

        public int Balance
        {
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }

        public bool IsAvailable
        {
            get { throw new NotSupportedException(); }
        }

        public bool Mute
        {
            get
            {
                iTunesAppClass pane = iTunesApplicationManager.GetiTunes();
                return pane.Mute;
            }
            set
            {
                iTunesAppClass pane = iTunesApplicationManager.GetiTunes();
                pane.Mute = value;
            }
        }

        public int PlayCount
        {
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }

        public double Rate
        {
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }

		public int Volume
		{
			get 
			{ 
                iTunesAppClass pane = iTunesApplicationManager.GetiTunes();
                return pane.SoundVolume;
			}
			set
			{
                iTunesAppClass pane = iTunesApplicationManager.GetiTunes();
                pane.SoundVolume = value;
			}
		}


        /// <summary>
        /// If PlayerPal controls repeat, App needs to tell the caller if normally, the track can be
        /// repeated or not
        /// </summary>
        public bool AutoRewind
        {
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }

        /// <summary>
        /// True if the player is repeating the tracks of the current playlist
        /// </summary>
        public bool Repeat
        {
            get 
			{
				bool repeat=false;

                iTunesAppClass pane = iTunesApplicationManager.GetiTunes();
				IITPlaylist playlist = iTunesPlaylist.CurrentPlaylist(pane);

				if (playlist != null)
					repeat = (playlist.SongRepeat == ITPlaylistRepeatMode.ITPlaylistRepeatModeAll);

				return repeat;
			}

			set 
			{
                iTunesAppClass pane = iTunesApplicationManager.GetiTunes();
				IITPlaylist playlist = iTunesPlaylist.CurrentPlaylist(pane);

				if (playlist != null)
					playlist.SongRepeat = (value==true) ? ITPlaylistRepeatMode.ITPlaylistRepeatModeAll : ITPlaylistRepeatMode.ITPlaylistRepeatModeOff;

			}
        }

        /// <summary>
        /// True if the player is shuffling the tracks in the current track list
        /// </summary>
        public bool Shuffle
        {
            get
            {
				bool shuffleIsOn = false;

                iTunesAppClass pane = iTunesApplicationManager.GetiTunes();
                IITPlaylist playlist = iTunesPlaylist.CurrentPlaylist(pane);

				if (playlist != null)
					shuffleIsOn = playlist.Shuffle;

				return shuffleIsOn;
            }
            set
            {
                iTunesAppClass pane = iTunesApplicationManager.GetiTunes();
                IITPlaylist playlist = iTunesPlaylist.CurrentPlaylist(pane);

				if (playlist != null)
					playlist.Shuffle = value;
            }
        }

        #endregion

        #region Methods
        public bool GetPlayMode(string bstrPlayMode)
        {
            throw new NotSupportedException();
        }

        public void SetPlayMode(string bstrPlayMode, bool varfPlayMode)
        {
            throw new NotSupportedException();
        }
#endregion

	}

	#endregion
}
