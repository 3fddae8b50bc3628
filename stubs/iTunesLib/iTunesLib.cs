// Stand-in for the iTunes COM library (iTunesLib): iTunes is a host program these machines lack,
// and there is no COM here. A plain player over the music library file that the
// PLAYERPAL_MUSIC_LIBRARY environment variable names (see MusicLibraryFile.cs). It plays no sound;
// it keeps the player's state, the library playlist and the user playlists, searches them, gives
// each track the folder.jpg beside it as artwork and raises the play and stop events. It holds
// only the members that the iTunes plugin calls, under the names the plugin uses. Collections are
// 1-based.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using PlayerPalStubs;

namespace iTunesLib
{
	/// <summary>
	/// iTunes raises OnAboutToPromptUserToQuitEvent before it asks the user to quit,
	/// OnCOMCallsDisabledEvent when it blocks COM calls and OnCOMCallsEnabledEvent when it accepts
	/// them again; this stub never raises any of the three.
	/// </summary>
	public enum ITPlayerState { ITPlayerStateStopped = 0, ITPlayerStatePlaying = 1, ITPlayerStateFastForward = 2, ITPlayerStateRewind = 3 }
	public enum ITPlaylistSearchField { ITPSFieldAll = 0, ITPSFieldArtists = 2, ITPSFieldAlbums = 3 }
	public enum ITPlaylistKind { ITPlaylistKindLibrary = 1, ITPlaylistKindUser = 2 }
	public enum ITPlaylistRepeatMode { ITPlaylistRepeatModeOff = 0, ITPlaylistRepeatModeAll = 2 }
	public enum ITUserPlaylistSpecialKind { ITUserPlaylistSpecialKindNone = 0, ITUserPlaylistSpecialKindPartyShuffle = 2 }
	public enum ITArtworkFormat { ITArtworkFormatJPEG = 1, ITArtworkFormatPNG = 2, ITArtworkFormatBMP = 3 }
	public enum ITCOMDisabledReason { }

	public interface IITObject
	{
		void GetITObjectIDs(out int sourceID, out int playlistID, out int trackID, out int databaseID);
	}

	public interface iTunesApp
	{
		IITTrack CurrentTrack { get; }
		IITBrowserWindow BrowserWindow { get; }
	}

	public interface IITBrowserWindow
	{
		IITPlaylist SelectedPlaylist { get; set; }
	}

	public interface IITLibrarySource
	{
		IITPlaylistCollection Playlists { get; }
	}

	public interface IITPlaylist : IITObject
	{
		IITTrackCollection Tracks { get; }
		string Name { get; set; }
		ITPlaylistKind Kind { get; }
		void Delete();
		void PlayFirstTrack();
		/// <summary>The tracks whose fields hold the text, or null when none do.</summary>
		IITTrackCollection Search(string searchText, ITPlaylistSearchField searchFields);
		ITPlaylistRepeatMode SongRepeat { get; set; }
		bool Shuffle { get; set; }
	}

	public interface IITLibraryPlaylist : IITPlaylist
	{
	}

	public interface IITUserPlaylist : IITPlaylist
	{
		/// <summary>
		/// In iTunes, AddFile and AddFiles return an operation status and AddTrack returns the
		/// added track; here all three return nothing.
		/// </summary>
		void AddFile(string filePath);
		void AddFiles(ref object filePaths);
		void AddTrack(ref object iTrackToAdd);
		bool Smart { get; }
		ITUserPlaylistSpecialKind SpecialKind { get; }
	}

	public interface IITTrackCollection : IEnumerable
	{
		int Count { get; }
		IITTrack this[int index] { get; }
		IITTrack get_ItemByPlayOrder(int index);
		IITTrack get_ItemByName(string name);
	}

	public interface IITPlaylistCollection : IEnumerable
	{
		int Count { get; }
		IITPlaylist get_ItemByName(string name);
	}

	public interface IITArtwork
	{
		ITArtworkFormat Format { get; }
		void SaveArtworkToFile(string filePath);
	}

	public interface IITArtworkCollection
	{
		int Count { get; }
		IITArtwork this[int index] { get; }
	}

	public interface IITTrack : IITObject
	{
		void Play();
		void Delete();
		int PlayOrderIndex { get; }
		IITPlaylist Playlist { get; }
		IITArtworkCollection Artwork { get; }
		int Duration { get; }
		string Name { get; set; }
		string Artist { get; set; }
		string Genre { get; set; }
		string Album { get; set; }
		int Rating { get; set; }
		int Year { get; }
		int TrackNumber { get; }
		DateTime DateAdded { get; }
		void AddArtworkFromFile(string filePath);
	}

	public interface IITFileOrCDTrack : IITTrack
	{
		string Location { get; }
	}

	/// <summary>
	/// The player. It reads the library file when created; every playlist entry of one song
	/// shares that song's fields, rating and artwork.
	/// </summary>
	public class iTunesAppClass : iTunesApp
	{
		internal readonly List<Playlist> Lists = new List<Playlist>();
		internal readonly LibraryPlaylist Library;
		internal int LastId;
		readonly BrowserWindowState _browser = new BrowserWindowState();
		readonly Random _random = new Random();
		Track _current;
		bool _playing;
		int _position, _volume = 100;

		public event Action OnAboutToPromptUserToQuitEvent;
		public event Action<object> OnPlayerPlayEvent;
		public event Action<object> OnPlayerStopEvent;
		public event Action<ITCOMDisabledReason> OnCOMCallsDisabledEvent;
		public event Action OnCOMCallsEnabledEvent;

		public iTunesAppClass()
		{
			Library = new LibraryPlaylist(this);
			foreach (LibraryTrack track in MusicLibraryFile.Read())
				Library.Add(new Song(track, ++LastId));
			_browser.SelectedPlaylist = Library;
		}

		public IITTrack CurrentTrack { get { return _current; } }
		public IITPlaylist CurrentPlaylist { get { return _current == null ? null : _current.Playlist; } }
		public IITBrowserWindow BrowserWindow { get { return _browser; } }
		public IITLibraryPlaylist LibraryPlaylist { get { return Library; } }
		public IITLibrarySource LibrarySource { get { return new Source(new PlaylistCollection(Lists)); } }
		public bool Mute { get; set; }

		/// <summary>Paused reads as stopped, as iTunes has no paused state here.</summary>
		public ITPlayerState PlayerState
		{
			get { return _playing ? ITPlayerState.ITPlayerStatePlaying : ITPlayerState.ITPlayerStateStopped; }
		}

		/// <summary>Seconds into the current track, kept within it.</summary>
		public int PlayerPosition
		{
			get { return _position; }
			set { if (_current != null) _position = Math.Max(0, Math.Min(value, _current.Duration)); }
		}

		public int SoundVolume
		{
			get { return _volume; }
			set { _volume = Math.Max(0, Math.Min(100, value)); }
		}

		/// <summary>Resumes the current track; with none, nothing happens.</summary>
		public void Play()
		{
			if (_current != null) _playing = true;
		}

		public void Pause()
		{
			_playing = false;
		}

		/// <summary>Stopping lets go of the current track.</summary>
		public void Stop()
		{
			Track stopped = _current;
			_current = null;
			_playing = false;
			_position = 0;
			if (stopped != null && OnPlayerStopEvent != null) OnPlayerStopEvent(stopped);
		}

		public void NextTrack() { Step(1); }
		public void PreviousTrack() { Step(-1); }

		/// <summary>
		/// Moves through the current track's playlist: to a random other track when it shuffles,
		/// round at its ends when it repeats, else off its ends to a stop.
		/// </summary>
		void Step(int by)
		{
			if (_current == null) return;
			List<Track> entries = _current.List.Entries;
			int at = entries.IndexOf(_current), count = entries.Count;
			int next = _current.List.Shuffle && count > 1 ? (at + 1 + _random.Next(count - 1)) % count : at + by;
			if (next < 0 || next >= count)
			{
				if (_current.List.SongRepeat != ITPlaylistRepeatMode.ITPlaylistRepeatModeAll || count == 0)
				{
					Stop();
					return;
				}
				next = (next + count) % count;
			}
			PlayTrack(entries[next]);
		}

		internal void PlayTrack(Track track)
		{
			_current = track;
			_position = 0;
			_playing = true;
			if (OnPlayerPlayEvent != null) OnPlayerPlayEvent(track);
		}

		/// <summary>Creates an empty user playlist.</summary>
		public IITPlaylist CreatePlaylist(string playlistName)
		{
			return new UserPlaylist(this, playlistName);
		}

		/// <summary>A playlist (track ID 0) or one of its tracks, or null.</summary>
		public IITObject GetITObjectByID(int sourceID, int playlistID, int trackID, int databaseID)
		{
			Playlist list = Lists.Find(p => p.Id == playlistID);
			if (list == null || trackID == 0) return list;
			return list.Entries.Find(t => t.Id == trackID);
		}

		internal Song SongAt(string location)
		{
			Track entry = Library.Entries.Find(t => string.Equals(t.Location, location, StringComparison.OrdinalIgnoreCase));
			if (entry == null) throw new ArgumentException("The file is not in the music library: " + location);
			return entry.Song;
		}

		internal void Forget(Playlist list)
		{
			Lists.Remove(list);
			if (_browser.SelectedPlaylist == list) _browser.SelectedPlaylist = Library;
		}
	}

	class BrowserWindowState : IITBrowserWindow
	{
		public IITPlaylist SelectedPlaylist { get; set; }
	}

	class Source : IITLibrarySource
	{
		public Source(IITPlaylistCollection playlists) { Playlists = playlists; }
		public IITPlaylistCollection Playlists { get; private set; }
	}

	class Song
	{
		public Song(LibraryTrack data, int id) { Data = data; Id = id; }
		public readonly LibraryTrack Data;
		public readonly int Id;
		public int Rating;
		public string ArtFile;
	}

	class Playlist : IITPlaylist
	{
		internal readonly iTunesAppClass App;
		internal readonly List<Track> Entries = new List<Track>();
		internal readonly int Id;
		readonly ITPlaylistKind _kind;

		protected Playlist(iTunesAppClass app, string name, ITPlaylistKind kind)
		{
			App = app;
			Name = name;
			_kind = kind;
			Id = ++app.LastId;
			app.Lists.Add(this);
		}

		public string Name { get; set; }
		public ITPlaylistKind Kind { get { return _kind; } }
		public ITPlaylistRepeatMode SongRepeat { get; set; }
		public bool Shuffle { get; set; }
		public IITTrackCollection Tracks { get { return new TrackCollection(Entries); } }

		public void GetITObjectIDs(out int sourceID, out int playlistID, out int trackID, out int databaseID)
		{
			sourceID = 1; playlistID = Id; trackID = 0; databaseID = 0;
		}

		internal void Add(Song song)
		{
			Entries.Add(new Track(this, song));
		}

		public void Delete()
		{
			App.Forget(this);
		}

		public void PlayFirstTrack()
		{
			if (Entries.Count > 0) App.PlayTrack(Entries[0]);
		}

		public IITTrackCollection Search(string searchText, ITPlaylistSearchField searchFields)
		{
			List<Track> hits = Entries.FindAll(t => t.Holds(searchText, searchFields));
			return hits.Count == 0 ? null : new TrackCollection(hits);
		}
	}

	class LibraryPlaylist : Playlist, IITLibraryPlaylist
	{
		public LibraryPlaylist(iTunesAppClass app) : base(app, "Library", ITPlaylistKind.ITPlaylistKindLibrary) { }
	}

	class UserPlaylist : Playlist, IITUserPlaylist
	{
		public UserPlaylist(iTunesAppClass app, string name) : base(app, name, ITPlaylistKind.ITPlaylistKindUser) { }

		public bool Smart { get { return false; } }
		public ITUserPlaylistSpecialKind SpecialKind { get { return ITUserPlaylistSpecialKind.ITUserPlaylistSpecialKindNone; } }

		/// <summary>Adds the library's track at that location; other files throw ArgumentException.</summary>
		public void AddFile(string filePath)
		{
			Add(App.SongAt(filePath));
		}

		public void AddFiles(ref object filePaths)
		{
			foreach (string filePath in (IEnumerable)filePaths)
				AddFile(filePath);
		}

		public void AddTrack(ref object iTrackToAdd)
		{
			Add(((Track)iTrackToAdd).Song);
		}
	}

	class Track : IITFileOrCDTrack
	{
		internal readonly Playlist List;
		internal readonly Song Song;
		internal readonly int Id;

		public Track(Playlist list, Song song)
		{
			List = list;
			Song = song;
			Id = ++list.App.LastId;
		}

		public void GetITObjectIDs(out int sourceID, out int playlistID, out int trackID, out int databaseID)
		{
			sourceID = 1; playlistID = List.Id; trackID = Id; databaseID = Song.Id;
		}

		public string Location { get { return Song.Data.Location; } }
		public string Name { get { return Song.Data.Name; } set { Song.Data.Name = value; } }
		public string Artist { get { return Song.Data.Artist; } set { Song.Data.Artist = value; } }
		public string Genre { get { return Song.Data.Genre; } set { Song.Data.Genre = value; } }
		public string Album { get { return Song.Data.Album; } set { Song.Data.Album = value; } }
		/// <summary>
		/// iTunes takes ratings from 0 to 100 only, but this stub stores any integer unchanged on
		/// the shared song.
		/// </summary>
		public int Rating { get { return Song.Rating; } set { Song.Rating = value; } }
		public int Year { get { return Song.Data.Year; } }
		public int TrackNumber { get { return Song.Data.TrackNumber; } }
		public int Duration { get { return (int)Song.Data.Duration; } }
		public DateTime DateAdded { get { return Song.Data.DateAdded; } }
		public IITPlaylist Playlist { get { return List; } }
		public int PlayOrderIndex { get { return List.Entries.IndexOf(this) + 1; } }
		public IITArtworkCollection Artwork { get { return new ArtworkCollection(Song.ArtFile ?? Song.Data.ArtFile); } }

		public void Play()
		{
			List.App.PlayTrack(this);
		}

		/// <summary>Takes the track out of its playlist.</summary>
		public void Delete()
		{
			List.Entries.Remove(this);
		}

		public void AddArtworkFromFile(string filePath)
		{
			// Only the path is kept, and Artwork then reports it in place of folder.jpg; the image
			// is neither copied nor embedded, unlike iTunes, which adds the image to the track.
			Song.ArtFile = filePath;
		}

		internal bool Holds(string text, ITPlaylistSearchField field)
		{
			LibraryTrack d = Song.Data;
			string searched = field == ITPlaylistSearchField.ITPSFieldArtists ? d.Artist
				: field == ITPlaylistSearchField.ITPSFieldAlbums ? d.Album
				: string.Join("\n", d.Name, d.Artist, d.Album, d.Genre, d.Year.ToString());
			return (searched ?? "").IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0;
		}
	}

	class TrackCollection : IITTrackCollection
	{
		readonly List<Track> _tracks;
		public TrackCollection(List<Track> tracks) { _tracks = tracks; }

		public int Count { get { return _tracks.Count; } }
		public IITTrack this[int index] { get { return index >= 1 && index <= _tracks.Count ? _tracks[index - 1] : null; } }
		public IITTrack get_ItemByPlayOrder(int index) { return this[index]; }
		public IITTrack get_ItemByName(string name) { return _tracks.Find(t => t.Name == name); }
		public IEnumerator GetEnumerator() { return _tracks.ToArray().GetEnumerator(); }
	}

	class PlaylistCollection : IITPlaylistCollection
	{
		readonly List<Playlist> _lists;
		public PlaylistCollection(List<Playlist> lists) { _lists = lists; }

		public int Count { get { return _lists.Count; } }
		public IITPlaylist get_ItemByName(string name) { return _lists.Find(p => p.Name == name); }
		public IEnumerator GetEnumerator() { return _lists.ToArray().GetEnumerator(); }
	}

	/// <summary>The one piece of artwork a track has: an image file.</summary>
	class ArtworkCollection : IITArtworkCollection, IITArtwork
	{
		readonly string _file;
		public ArtworkCollection(string file) { _file = file; }

		public int Count { get { return _file == null ? 0 : 1; } }
		public IITArtwork this[int index] { get { return index == 1 && _file != null ? this : null; } }

		public ITArtworkFormat Format
		{
			get
			{
				string extension = Path.GetExtension(_file).ToLowerInvariant();
				if (extension == ".png") return ITArtworkFormat.ITArtworkFormatPNG;
				if (extension == ".bmp") return ITArtworkFormat.ITArtworkFormatBMP;
				return extension == ".jpg" || extension == ".jpeg" ? ITArtworkFormat.ITArtworkFormatJPEG : 0;
			}
		}

		public void SaveArtworkToFile(string filePath)
		{
			File.Copy(_file, filePath, true);
		}
	}
}
