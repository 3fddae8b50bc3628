using System;
using System.IO;
using System.Linq;
using System.Reflection;
using iTunes;
using PlayerPalPlugin;
using Xunit;

namespace PlayerPal.Tests
{
	/// <summary>
	/// The iTunes plugin on the iTunesLib stand-in, over a library file of four tracks on two
	/// albums that each test writes afresh.
	/// </summary>
	public class ITunesTests
	{
		/// <summary>
		/// Written as Alpha's folder.jpg; the art assertions read the file that a returned path
		/// names and compare it with these bytes.
		/// </summary>
		static readonly byte[] Art = { 0xFF, 0xD8, 0xFF, 0xD9 };
		/// <summary>
		/// Every test uses this one folder, and the constructor rewrites library.txt each time, so
		/// a test that appends to it changes only its own run.
		/// </summary>
		readonly string _dir = Path.Combine(Path.GetTempPath(), "playerpal-itunes");
		readonly iTunesLibrary _library = new iTunesLibrary();
		readonly iTunesPlayer _player = new iTunesPlayer();

		public ITunesTests()
		{
			Directory.CreateDirectory(Path.Combine(_dir, "Alpha"));
			Directory.CreateDirectory(Path.Combine(_dir, "Beta"));
			File.WriteAllBytes(Path.Combine(_dir, "Alpha", "folder.jpg"), Art);
			File.WriteAllLines(Path.Combine(_dir, "library.txt"), new[]
			{
				Line("Alpha/1.mp3", "Alpha One", "Ann", "Alpha", "Jazz", 2001, 1, 185),
				Line("Alpha/2.mp3", "Alpha Two", "Ann", "Alpha", "Jazz", 2001, 2, 200),
				Line("Beta/1.mp3", "Beta One", "Bob", "Beta", "Rock", 1999, 1, 150),
				Line("Beta/2.mp3", "Beta Two", "Bob", "Beta", "Rock", 1999, 2, 160),
			});
			Environment.SetEnvironmentVariable("PLAYERPAL_MUSIC_LIBRARY", Path.Combine(_dir, "library.txt"));
			// A fresh iTunes for each test: the plugin keeps one per AppDomain.
			FreshiTunes();
			_library.Start(new PluginSettings(_dir, false));
			_player.Start(new PluginSettings(_dir, false));
		}

		/// <summary>The stand-in iTunes is made anew, from the library file, on its next use.</summary>
		static void FreshiTunes()
		{
			// Clears the plugin's private static _realiTunes field by reflection; if that field is
			// renamed, GetField returns null and this line throws NullReferenceException.
			typeof(iTunesApplicationManager).GetField("_realiTunes", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		}

		string Line(string file, string name, string artist, string album, string genre, int year, int number, int seconds)
		{
			// Builds the nine tab-separated fields in the order MusicLibraryFile reads them, with
			// the location given as the full path from Url.
			return string.Join("\t", Url(file), name, artist, album, genre, year, number, seconds, "2008-03-01");
		}

		string Url(string file)
		{
			return Path.Combine(_dir, file);
		}

		static string[] Titles(IPlaylist playlist)
		{
			return Enumerable.Range(0, playlist.Count).Select(i => playlist[i].Title).ToArray();
		}

		[Fact]
		public void PlaysPausesStopsAndSteps()
		{
			_player.CurrentPlaylist = _library.GetAll();
			IControls controls = _player.Controls;
			controls.Play();
			Assert.Equal(PlayState.Playing, _player.PlayState);
			controls.Next();
			Assert.Equal("Alpha Two", _player.CurrentTrack.Title);
			controls.Previous();
			Assert.Equal("Alpha One", _player.CurrentTrack.Title);
			controls.CurrentPosition = 42;
			controls.Pause();
			Assert.Equal(PlayState.Stopped, _player.PlayState);
			controls.Play();
			Assert.Equal("42", controls.CurrentPositionString);
			Assert.Equal("Alpha One", controls.CurrentTrack.Title);
			controls.Stop();
			Assert.Null(_player.CurrentTrack);
		}

		[Fact]
		public void CurrentTrackGivesItsDetailsRatingAndArt()
		{
			_player.CurrentPlaylist = _library.GetAll();
			_player.Controls.Play();
			ITrack track = _player.CurrentTrack;
			// A duration of 185 seconds shows as 3:05, that is, three minutes and five seconds.
			Assert.Equal(new[] { "Alpha One", "Ann", "Alpha", "3:05" }, new[] { track.Title, track.Artist, track.AlbumTitle, track.DurationString });
			Assert.Equal(185, track.Duration);
			Assert.Equal(Url("Alpha/1.mp3"), track.Url);
			Assert.Equal(Art, File.ReadAllBytes(track.GetArtWorkUrl()));
			track.Rating = 4;
			Assert.Throws<ArgumentOutOfRangeException>(() => track.Rating = 6);
			Assert.Equal(4, _player.CurrentTrack.Rating);
		}

		[Fact]
		public void SettingsKeepVolumeMuteRepeatAndShuffle()
		{
			ISettings settings = _player.Settings;
			settings.Volume = 30;
			settings.Mute = true;
			settings.Repeat = true;
			settings.Shuffle = true;
			Assert.Equal(30, settings.Volume);
			Assert.True(settings.Mute && settings.Repeat && settings.Shuffle);
		}

		[Fact]
		public void StopsAfterTheAutoStopTrackCount()
		{
			_player.CurrentPlaylist = _library.GetAll();
			_player.Controls.Play();
			_player.AutoStopTrackCount = 2;
			// The count is set while the first track plays, so the first Next still plays and the
			// second Next stops playback.
			_player.Controls.Next();
			Assert.Equal(PlayState.Playing, _player.PlayState);
			_player.Controls.Next();
			Assert.Equal(PlayState.Stopped, _player.PlayState);
			Assert.Throws<ArgumentException>(() => _player.AutoStopTrackCount = -1);
		}

		[Fact]
		public void PlayerPalPlaylistIsCreatedFoundAndEmptied()
		{
			_library.PlayerPalPlaylist(true, false).AddTracks(new[] { Url("Beta/2.mp3"), Url("Alpha/1.mp3") });
			// Library is listed first because iTunesAppClass creates it in its constructor, before
			// any user playlist exists.
			Assert.Equal(new[] { "Library", "PlayerPal Playlist" }, _library.Playlists.Select(p => p.Name).ToArray());
			Assert.Equal(new[] { "Beta Two", "Alpha One" }, Titles(_library.PlaylistNamed("PlayerPal Playlist")));
			// Asking again with true, true returns the same playlist emptied rather than making a
			// second one, so two playlists remain.
			Assert.Equal(0, _library.PlayerPalPlaylist(true, true).Count);
			Assert.Equal(2, _library.Playlists.Length);
		}

		[Fact]
		public void PlayingStartsTheCurrentPlaylist()
		{
			_player.CurrentPlaylist = _library.GetAll();
			_player.Controls.Play();
			IPlaylist playlist = _library.PlayerPalPlaylist(true, true);
			playlist.AddTrack(Url("Beta/2.mp3"));
			_player.CurrentPlaylist = playlist;
			_player.Controls.Play();
			Assert.Equal("Beta Two", _player.CurrentTrack.Title);
			Assert.Equal("PlayerPal Playlist", _player.CurrentPlaylist.Name);
		}

		[Fact]
		public void ClearingTheCurrentPlaylistLeavesAnEmptyOne()
		{
			IPlaylist playlist = _library.PlayerPalPlaylist(true, true);
			playlist.AddTracks(new[] { Url("Beta/1.mp3"), Url("Beta/2.mp3") });
			_player.CurrentPlaylist = playlist;
			_player.Controls.Play();
			_player.Controls.Stop();
			_player.CurrentPlaylist = null;
			Assert.Equal(0, _player.CurrentPlaylist.Count);
		}

		[Fact]
		public void AddsGenreArtistAndYearAndRemovesATrack()
		{
			IPlaylist playlist = _library.PlayerPalPlaylist(true, true);
			playlist.AddGenre("rock");
			playlist.AddArtist("Ann");
			playlist.AddYear("1999");
			// "rock" matches Genre Rock whatever the case, giving Beta One and Beta Two; Ann adds
			// Alpha One and Alpha Two; 1999 adds Beta One and Beta Two again as duplicates.
			// Removing index 1 then drops only the first Beta Two.
			playlist.RemoveItem(playlist[1]);
			Assert.Equal(new[] { "Beta One", "Alpha One", "Alpha Two", "Beta One", "Beta Two" }, Titles(playlist));
		}

		[Fact]
		public void DeletesOnlyUserPlaylists()
		{
			_library.PlayerPalPlaylist(true, false);
			_library.DeletePlaylist("PlayerPal Playlist");
			Assert.Null(_library.PlaylistNamed("PlayerPal Playlist"));
			// Assert.Throws demands exactly Exception, so a subclass thrown for the library
			// playlist would fail this test.
			Assert.Throws<Exception>(() => _library.DeletePlaylist("Library"));
			Assert.Throws<PlayerPalPlugin.WarningException>(() => _library.GetAll().AddTracks(new[] { Url("Beta/1.mp3") }));
		}

		[Fact]
		public void LibraryCountsAllTracksAndFindsAlbumArt()
		{
			Assert.Equal(4, _library.Count);
			Assert.Equal(new[] { "Alpha One", "Alpha Two", "Beta One", "Beta Two" }, Titles(_library.GetAll()));
			Assert.Equal(Art, File.ReadAllBytes(_library.GetArtWorkUrl("Alpha")));
			// Beta has no folder.jpg, so its album has no art.
			Assert.Null(_library.GetArtWorkUrl("Beta"));
		}

		[Fact]
		public void NoArtForATrackThatIsNoFile()
		{
			// The appended fifth line has an empty location; WriteAllLines ended the file with a
			// newline, so this text forms a line of its own.
			File.AppendAllText(Path.Combine(_dir, "library.txt"), string.Join("\t", "", "Radio", "Cid", "Live", "Talk", 2000, 1, 0, "2008-03-01"));
			FreshiTunes();
			Assert.Equal("", _library.GetAll()[4].GetItemInfo("PlayerPal_LargeArt"));
		}

		[Fact]
		public void NoArtForAnAlbumTheLibraryDoesNotHold()
		{
			Assert.Null(_library.GetArtWorkUrl("z Pls Register z"));
		}
	}
}
