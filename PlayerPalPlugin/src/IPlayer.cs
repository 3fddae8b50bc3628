namespace PlayerPalPlugin
{
	//UPDATED Interface version 200604181200 
	// ADDED - IPlayList MediaCollectionByName(string playlistName);
	// ADDED - int AutoStopTrackCount
	/// <summary>
	/// playback engine for PlayerPal
	/// </summary>
	public interface IPlayer
	{
		IControls Controls{get;}
		ISettings Settings{get;}
		ITrack CurrentTrack
		{
			get;
			set;
		}
		IPlaylist CurrentPlaylist
		{
			get;
			set;
		}
		PlayState PlayState { get; }
		string Url
		{
			get;
			set;
		}
		/// <summary>
		/// Zero means playback is never stopped automatically.
		/// </summary>
		int AutoStopTrackCount // any playlist played by PlayerPal will be stopped once we exceed this property value.  If 0 then never stop tracks.
		{
			get;
			set;
		}
        // used to create a new playlist WHICH GETS ADDED TO THE LIBRARY.  
        // The library should have exactly 1 playlist for each unqiue PlayerPal playlist name.
        // Most Library implementations will only create a new list if the playlist with a given name does not exist ALREADY.
        IPlaylist NewPlaylist(string name, string url);

        // Returns a copy of an entire media collection (playlist)
        // Useful for browing catalogues of online tracks/stations.
        // Users should not query the library for playlists returned because this method is the only way
        // to locate and access remote playlist collections.
        IPlaylist MediaCollectionByName(string playlistName);
	}
}
