// Stand-in for the Windows Media Player COM interop library: the player and COM are not on these
// machines. A plain player over the music library file (stubs/MusicLibrary, named by the
// PLAYERPAL_MUSIC_LIBRARY environment variable). It plays no sound; it keeps the play state, the
// position, the media collection and the playlists in memory and raises the events that WMPPlugin
// handles. It holds only the members WMPPlugin calls. Attribute names match without regard to case.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using PlayerPalStubs;

namespace Microsoft.MediaPlayer.Interop
{
	public delegate void CurrentItemChangeHandler(object pdispMedia);
	public delegate void MediaCollectionChangeHandler();
	public delegate void PlayStateChangeHandler(int NewState);

	/// <summary>The play states the stand-in takes, numbered as PlayerPalPlugin.PlayState numbers them.</summary>
	public enum WMPPlayState { Undefined = 0, Stopped = 1, Paused = 2, Playing = 3, ScanForward = 4, ScanReverse = 5 }

	public interface IWMPMedia
	{
		string getItemInfo(string name);
		void setItemInfo(string name, string value);
		string getAttributeName(int index);
		int attributeCount { get; }
		bool get_isIdentical(IWMPMedia media);
		double duration { get; }
		string durationString { get; }
		string sourceURL { get; }
	}

	public interface IWMPPlaylist
	{
		int count { get; }
		IWMPMedia get_Item(int index);
		void appendItem(IWMPMedia item);
		void removeItem(IWMPMedia item);
		void clear();
		string getItemInfo(string name);
		/// <summary>Setting "SortAttribute" sorts the playlist by the attribute it names.</summary>
		void setItemInfo(string name, string value);
		int attributeCount { get; }
		string get_attributeName(int index);
		string name { get; set; }
	}

	public interface IWMPPlaylistArray
	{
		int count { get; }
		IWMPPlaylist Item(int index);
	}

	public interface IWMPStringCollection
	{
		int count { get; }
		string Item(int index);
	}

	public interface IWMPMediaCollection
	{
		IWMPPlaylist getByName(string name);
		IWMPPlaylist getByAttribute(string attribute, string value);
		IWMPPlaylist getByAlbum(string album);
		IWMPPlaylist getByGenre(string genre);
		IWMPPlaylist getByAuthor(string author);
		IWMPStringCollection getAttributeStringCollection(string attribute, string mediaType);
	}

	public interface IWMPPlaylistCollection
	{
		IWMPPlaylistArray getByName(string name);
		IWMPPlaylistArray getAll();
		void remove(IWMPPlaylist playlist);
	}

	public interface IWMPControls
	{
		void play();
		void pause();
		void stop();
		void next();
		void previous();
		void fastForward();
		void fastReverse();
		IWMPMedia currentItem { get; set; }
		double currentPosition { get; }
		string currentPositionString { get; }
	}

	public interface IWMPControls3 : IWMPControls
	{
		void step(int frames);
		string currentPositionTimecode { get; }
	}

	public interface IWMPSettings
	{
		bool mute { get; set; }
		int volume { get; set; }
		bool getMode(string mode);
		void setMode(string mode, bool value);
	}

	public interface IWMPSettings2 : IWMPSettings
	{
		string mediaAccessRights { get; }
		bool requestMediaAccessRights(string rights);
	}

	/// <summary>
	/// The player, which is also its own controls, settings, media collection and playlist collection.
	/// </summary>
	public class WindowsMediaPlayerClass : IWMPControls3, IWMPSettings2, IWMPMediaCollection, IWMPPlaylistCollection
	{
		/// <summary>Seconds of a track that pass in one second of fast forward or reverse.</summary>
		const double ScanRate = 5;

		readonly List<IWMPMedia> _library = new List<IWMPMedia>();
		readonly List<IWMPPlaylist> _playlists = new List<IWMPPlaylist>();
		readonly Dictionary<string, bool> _modes = new Dictionary<string, bool>(StringComparer.OrdinalIgnoreCase);
		readonly Stopwatch _clock = new Stopwatch();
		readonly Random _random = new Random();
		readonly Timer _trackEnd;
		Playlist _playlist = new Playlist("", null);
		int _index = -1;
		double _position, _rate;
		WMPPlayState _state = WMPPlayState.Stopped;

		public event CurrentItemChangeHandler CurrentItemChange;
		public event MediaCollectionChangeHandler MediaCollectionChange;
		public event PlayStateChangeHandler PlayStateChange;

		public WindowsMediaPlayerClass()
		{
			foreach (LibraryTrack track in MusicLibraryFile.Read())
			{
				_library.Add(new Media(track));
			}
			volume = 50;
			// A track that has played to its end is followed by the next one.
			_trackEnd = new Timer(delegate
			{
				IWMPMedia item = currentItem;
				// Reaching the end moves straight on to the next item without the MediaEnded and
				// Transitioning states that Windows Media Player raises between tracks. The timer
				// runs on a thread-pool thread, so the events it causes arrive there rather than
				// on the thread that made the player.
				if (_rate > 0 && item != null && item.duration > 0 && currentPosition >= item.duration) next();
			}, null, 1000, 1000);
		}

		public IWMPControls controls { get { return this; } }
		public IWMPSettings settings { get { return this; } }
		public IWMPMediaCollection mediaCollection { get { return this; } }
		public IWMPPlaylistCollection playlistCollection { get { return this; } }
		public WMPPlayState playState { get { return _state; } }

		/// <summary>The playlist that plays; setting one makes its first item current.</summary>
		public IWMPPlaylist currentPlaylist
		{
			get { return _playlist; }
			set
			{
				_playlist = (Playlist)value;
				MoveTo(0);
			}
		}

		/// <summary>Setting an item plays it; one the current playlist lacks becomes a playlist of its own.</summary>
		public IWMPMedia currentItem
		{
			get
			{
				Playlist playlist = _playlist;
				int index = _index;
				return index >= 0 && index < playlist.count ? playlist.get_Item(index) : null;
			}
			set
			{
				int index = _playlist.Items.IndexOf(value);
				if (index < 0)
				{
					// An item outside the current playlist replaces that playlist here, where
					// Windows Media Player only lets currentItem be set to an item of the current
					// playlist.
					_playlist = new Playlist("", new IWMPMedia[] { value });
					index = 0;
				}
				MoveTo(index);
				play();
			}
		}

		public IWMPMedia currentMedia
		{
			get { return currentItem; }
			set { currentItem = value; }
		}

		public string URL
		{
			get { return currentItem == null ? "" : currentItem.sourceURL; }
			set { currentItem = add(value); }
		}

		#region controls

		public void play()
		{
			if (currentItem == null) MoveTo(0);
			if (currentItem != null) SetState(WMPPlayState.Playing, 1);
		}

		public void pause()
		{
			if (_rate != 0) SetState(WMPPlayState.Paused, 0);
		}

		public void stop()
		{
			_position = _rate = 0;
			SetState(WMPPlayState.Stopped, 0);
		}

		public void fastForward()
		{
			if (currentItem != null) SetState(WMPPlayState.ScanForward, ScanRate);
		}

		public void fastReverse()
		{
			if (currentItem != null) SetState(WMPPlayState.ScanReverse, -ScanRate);
		}

		/// <summary>Pauses and moves the position by the frames given; audio has none, so a frame counts as a second.</summary>
		public void step(int frames)
		{
			SetState(WMPPlayState.Paused, 0);
			_position = Math.Max(0, Math.Min(currentPosition + frames, currentItem == null ? 0 : currentItem.duration));
		}

		/// <summary>Picks at random in "shuffle" mode, goes round in "loop" mode, and otherwise stops after the last item.</summary>
		public void next()
		{
			if (_playlist.count == 0) return;
			if (getMode("shuffle")) MoveTo(_random.Next(_playlist.count));
			else if (_index + 1 < _playlist.count) MoveTo(_index + 1);
			else if (getMode("loop")) MoveTo(0);
			else stop();
		}

		public void previous()
		{
			if (_playlist.count == 0) return;
			MoveTo(_index > 0 ? _index - 1 : getMode("loop") ? _playlist.count - 1 : 0);
		}

		public double currentPosition
		{
			get
			{
				IWMPMedia item = currentItem;
				return Math.Max(0, Math.Min(item == null ? 0 : item.duration, _position + _rate * _clock.Elapsed.TotalSeconds));
			}
		}

		public string currentPositionString { get { return Clock(currentPosition); } }

		public string currentPositionTimecode
		{
			get { return TimeSpan.FromSeconds(currentPosition).ToString(@"hh\:mm\:ss\.ff"); }
		}

		void MoveTo(int index)
		{
			IWMPMedia before = currentItem;
			_index = index;
			_position = 0;
			_clock.Restart();
			if (currentItem != before && CurrentItemChange != null) CurrentItemChange(currentItem);
		}

		void SetState(WMPPlayState state, double rate)
		{
			_position = currentPosition;
			_rate = rate;
			_clock.Restart();
			if (_state == state) return;
			_state = state;
			if (PlayStateChange != null) PlayStateChange((int)state);
		}

		internal static string Clock(double seconds)
		{
			return string.Format("{0}:{1:00}", (int)seconds / 60, (int)seconds % 60);
		}

		#endregion

		#region settings

		public bool mute { get; set; }
		public int volume { get; set; }

		public bool getMode(string mode)
		{
			bool on;
			return _modes.TryGetValue(mode, out on) && on;
		}

		public void setMode(string mode, bool value)
		{
			_modes[mode] = value;
		}

		/// <summary>
		/// This is always "full", and every request is granted at once, where Windows Media Player
		/// grants rights per caller, may ask the user, and can refuse.
		/// </summary>
		public string mediaAccessRights { get { return "full"; } }

		public bool requestMediaAccessRights(string rights)
		{
			return true;
		}

		#endregion

		#region media collection

		/// <summary>Adds a file by its location, named after the file, unless the library holds it already.</summary>
		public IWMPMedia add(string url)
		{
			IWMPMedia media = Where("SourceURL", url).FirstOrDefault();
			if (media == null)
			{
				media = new Media(new LibraryTrack { Location = url, Name = Path.GetFileNameWithoutExtension(url), Artist = "", Album = "", Genre = "", DateAdded = DateTime.Now });
				_library.Add(media);
				if (MediaCollectionChange != null) MediaCollectionChange();
			}
			return media;
		}

		public void remove(IWMPMedia media, bool deleteFile)
		{
			_library.Remove(media);
			if (deleteFile) File.Delete(media.sourceURL);
			if (MediaCollectionChange != null) MediaCollectionChange();
		}

		public IWMPPlaylist getByAttribute(string attribute, string value)
		{
			return new Playlist("", Where(attribute, value));
		}

		public IWMPPlaylist getByName(string name) { return getByAttribute("Title", name); }
		public IWMPPlaylist getByAlbum(string album) { return getByAttribute("WM/AlbumTitle", album); }
		public IWMPPlaylist getByGenre(string genre) { return getByAttribute("Genre", genre); }
		public IWMPPlaylist getByAuthor(string author) { return getByAttribute("Author", author); }

		/// <summary>The distinct values of an attribute over the media of one type.</summary>
		public IWMPStringCollection getAttributeStringCollection(string attribute, string mediaType)
		{
			return new Strings(Where("MediaType", mediaType).Select(m => m.getItemInfo(attribute)).Distinct());
		}

		IEnumerable<IWMPMedia> Where(string attribute, string value)
		{
			return _library.Where(m => string.Equals(m.getItemInfo(attribute), value, StringComparison.OrdinalIgnoreCase));
		}

		#endregion

		#region playlist collection

		public IWMPPlaylist newPlaylist(string name)
		{
			Playlist playlist = new Playlist(name, null);
			_playlists.Add(playlist);
			return playlist;
		}

		IWMPPlaylistArray IWMPPlaylistCollection.getByName(string name)
		{
			return new PlaylistArray(_playlists.Where(p => string.Equals(p.name, name, StringComparison.OrdinalIgnoreCase)));
		}

		public IWMPPlaylistArray getAll()
		{
			return new PlaylistArray(_playlists);
		}

		public void remove(IWMPPlaylist playlist)
		{
			_playlists.Remove(playlist);
		}

		#endregion
	}

	/// <summary>Named attributes, kept in the order first set; "Artist" is another name for "Author".</summary>
	class ItemInfo
	{
		readonly List<string> _names = new List<string>();
		readonly Dictionary<string, string> _values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		public string getItemInfo(string attribute)
		{
			string value;
			return _values.TryGetValue(Canonical(attribute), out value) ? value : "";
		}

		public virtual void setItemInfo(string attribute, string value)
		{
			attribute = Canonical(attribute);
			if (!_values.ContainsKey(attribute)) _names.Add(attribute);
			_values[attribute] = value;
		}

		public int attributeCount { get { return _names.Count; } }

		public string getAttributeName(int index)
		{
			return _names[index];
		}

		static string Canonical(string attribute)
		{
			return string.Equals(attribute, "Artist", StringComparison.OrdinalIgnoreCase) ? "Author" : attribute;
		}
	}

	class Media : ItemInfo, IWMPMedia
	{
		public Media(LibraryTrack track)
		{
			setItemInfo("SourceURL", track.Location);
			setItemInfo("Title", track.Name);
			setItemInfo("Author", track.Artist);
			setItemInfo("WM/AlbumArtist", track.Artist);
			setItemInfo("WM/AlbumTitle", track.Album);
			setItemInfo("Genre", track.Genre);
			setItemInfo("WM/Year", track.Year.ToString(CultureInfo.InvariantCulture));
			setItemInfo("WM/TrackNumber", track.TrackNumber.ToString(CultureInfo.InvariantCulture));
			setItemInfo("Duration", track.Duration.ToString(CultureInfo.InvariantCulture));
			setItemInfo("AcquisitionTime", track.DateAdded.ToString("s", CultureInfo.InvariantCulture));
			setItemInfo("MediaType", "audio");
			setItemInfo("UserRating", "0");
		}

		public bool get_isIdentical(IWMPMedia media)
		{
			return ReferenceEquals(this, media);
		}

		public double duration
		{
			get { return double.Parse(getItemInfo("Duration"), CultureInfo.InvariantCulture); }
		}

		public string durationString { get { return WindowsMediaPlayerClass.Clock(duration); } }
		public string sourceURL { get { return getItemInfo("SourceURL"); } }
	}

	class Playlist : ItemInfo, IWMPPlaylist
	{
		public readonly List<IWMPMedia> Items;

		public Playlist(string name, IEnumerable<IWMPMedia> items)
		{
			Items = items == null ? new List<IWMPMedia>() : items.ToList();
			setItemInfo("Name", name);
		}

		public int count { get { return Items.Count; } }

		public IWMPMedia get_Item(int index)
		{
			return Items[index];
		}

		public void appendItem(IWMPMedia item) { Items.Add(item); }
		public void removeItem(IWMPMedia item) { Items.Remove(item); }
		public void clear() { Items.Clear(); }

		public string get_attributeName(int index)
		{
			return getAttributeName(index);
		}

		public string name
		{
			get { return getItemInfo("Name"); }
			set { setItemInfo("Name", value); }
		}

		public override void setItemInfo(string attribute, string value)
		{
			base.setItemInfo(attribute, value);
			if (string.Equals(attribute, "SortAttribute", StringComparison.OrdinalIgnoreCase))
			{
				// This always sorts ascending: a "SortAscending" attribute is stored but not used,
				// where Windows Media Player reverses the order when it is false.
				List<IWMPMedia> sorted = Items.OrderBy(m => m.getItemInfo(value), Comparer<string>.Create(CompareValues)).ToList();
				Items.Clear();
				Items.AddRange(sorted);
			}
		}

		/// <summary>Numbers compare as numbers, and other values as text without regard to case.</summary>
		static int CompareValues(string a, string b)
		{
			double x, y;
			if (double.TryParse(a, NumberStyles.Float, CultureInfo.InvariantCulture, out x) && double.TryParse(b, NumberStyles.Float, CultureInfo.InvariantCulture, out y))
			{
				return x.CompareTo(y);
			}
			return string.Compare(a, b, StringComparison.OrdinalIgnoreCase);
		}
	}

	class Items<T>
	{
		readonly List<T> _items;

		public Items(IEnumerable<T> items)
		{
			_items = items.ToList();
		}

		public int count { get { return _items.Count; } }

		public T Item(int index)
		{
			return _items[index];
		}
	}

	class PlaylistArray : Items<IWMPPlaylist>, IWMPPlaylistArray
	{
		public PlaylistArray(IEnumerable<IWMPPlaylist> playlists) : base(playlists) { }
	}

	class Strings : Items<string>, IWMPStringCollection
	{
		public Strings(IEnumerable<string> strings) : base(strings) { }
	}
}
