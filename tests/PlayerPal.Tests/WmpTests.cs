/*
 * Tests the WMP plugin's player and library classes against a library read from a tab-separated
 * text file. The static constructor writes three track lines under a per-run temp folder, puts art
 * beside the Alpha tracks only, and sets PLAYERPAL_MUSIC_LIBRARY to that file before any WmpPlayer
 * or WmpLibrary is made. Most tests that play start by making a new current playlist with Playing,
 * and several stop the player at the end.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using PlayerPalPlugin;
using WMPPlugin;
using Xunit;

namespace PlayerPal.Tests
{
	/// <summary>
	/// The WMP plugin on the Windows Media Player stand-in. The stand-in is one player per process,
	/// made on first use from the library file written here, so each test plays its own playlist.
	/// </summary>
	public class WmpTests
	{
		/// <summary>
		/// The "N" format gives a Guid with no hyphens, and a new folder is made per run.
		/// </summary>
		static readonly string Folder = Path.Combine(Path.GetTempPath(), "wmp-" + Guid.NewGuid().ToString("N"));
		/// <summary>
		/// Paths are relative here and made absolute when written. The dates run 01-03, 01-01 and
		/// 01-02, so sorting by acquisition gives Two, Three, One.
		/// </summary>
		static readonly string[] Lines =
		{
			"alpha/1.mp3\tOne\tAnn\tAlpha\tRock\t2001\t1\t200\t2020-01-03",
			"alpha/2.mp3\tTwo\tAnn\tAlpha\tRock\t2001\t2\t180\t2020-01-01",
			"beta/3.mp3\tThree\tBob\tBeta\tJazz\t1999\t1\t240\t2020-01-02",
		};
		/// <summary>
		/// Static field initializers run in text order, so Folder is already set here. Urls[i] is
		/// the absolute path of Lines[i].
		/// </summary>
		static readonly string[] Urls = Lines.Select(line => Path.Combine(Folder, line.Split('\t')[0])).ToArray();

		static WmpTests()
		{
			Directory.CreateDirectory(Path.Combine(Folder, "alpha"));
			Directory.CreateDirectory(Path.Combine(Folder, "beta"));
			// The file is not a real image; only its existence counts for the art lookup.
			File.WriteAllText(Path.Combine(Folder, "alpha", "folder.jpg"), "art");
			string file = Path.Combine(Folder, "library.txt");
			// Combining the folder with the whole line makes only the first field absolute; the
			// tab fields follow it unchanged.
			File.WriteAllLines(file, Lines.Select(line => Path.Combine(Folder, line)));
			// Set before any instance exists, because the instance field initializers make the
			// player and library that read the library file.
			Environment.SetEnvironmentVariable("PLAYERPAL_MUSIC_LIBRARY", file);
		}

		/// <summary>
		/// A new player and library wrapper are made per test, since xUnit makes a test class
		/// instance for each test.
		/// </summary>
		readonly WmpPlayer player = new WmpPlayer();
		readonly WmpLibrary library = new WmpLibrary();

		/// <summary>Makes a new playlist of the given tracks the player's current one.</summary>
		IPlaylist Playing(params int[] tracks)
		{
			// A Guid name keeps playlists from different tests from colliding.
			IPlaylist playlist = library.NewPlaylist(Guid.NewGuid().ToString());
			playlist.AddTracks(tracks.Select(i => Urls[i]).ToArray());
			player.CurrentPlaylist = playlist;
			return playlist;
		}

		static string[] Titles(IPlaylist playlist)
		{
			return Enumerable.Range(0, playlist.Count).Select(i => playlist[i].Title).ToArray();
		}

		[Fact]
		public void PlaysPausesStopsAndMovesBetweenTracks()
		{
			Playing(0, 1, 2);
			IControls controls = player.Controls;
			controls.Play();
			Assert.Equal(PlayState.Playing, player.PlayState);
			controls.Next();
			Assert.Equal("Two", player.CurrentTrack.Title);
			controls.Previous();
			Assert.Equal("One", player.CurrentTrack.Title);
			controls.Pause();
			Assert.Equal(PlayState.Paused, player.PlayState);
			controls.Stop();
			Assert.Equal(PlayState.Stopped, player.PlayState);
		}

		[Fact]
		public void StepsScansAndReportsThePosition()
		{
			Playing(2);
			IControls controls = player.Controls;
			controls.Play();
			// Step(30) moves to 30 seconds and leaves the player paused. The position is compared
			// to one decimal place.
			controls.Step(30);
			Assert.Equal(PlayState.Paused, player.PlayState);
			Assert.Equal(30, controls.CurrentPosition, 1);
			Assert.Equal("0:30", controls.CurrentPositionString);
			// Scanning forward for 200 ms then pausing leaves the position past 30.
			controls.FastForward();
			Assert.Equal(PlayState.ScanForward, player.PlayState);
			Thread.Sleep(200);
			controls.Pause();
			double forward = controls.CurrentPosition;
			Assert.True(forward > 30);
			controls.FastReverse();
			Assert.Equal(PlayState.ScanReverse, player.PlayState);
			Thread.Sleep(200);
			// Stop resets the position to 0.
			controls.Stop();
			Assert.Equal(0, controls.CurrentPosition);
		}

		[Fact]
		public void PlaysAndRatesTheCurrentTrack()
		{
			Playing(0);
			// Setting a track that is not in the current playlist starts playing it.
			player.CurrentTrack = library.GetByAlbum("Beta")[0];
			Assert.Equal(PlayState.Playing, player.PlayState);
			ITrack track = player.CurrentTrack;
			Assert.Equal("Three", track.Title);
			// A rating of 4 reads back as 4 and as the UserRating string "75".
			track.Rating = 4;
			Assert.Equal(4, player.CurrentTrack.Rating);
			Assert.Equal("75", track.GetItemInfo("UserRating"));
			player.Controls.Stop();
		}

		[Fact]
		public void KeepsVolumeMuteAndShuffleAndRepeatsThePlaylist()
		{
			ISettings settings = player.Settings;
			settings.Volume = 30;
			settings.Mute = true;
			settings.Shuffle = true;
			Assert.Equal(30, player.Settings.Volume);
			Assert.True(player.Settings.Mute);
			Assert.True(player.Settings.Shuffle);
			// 101 is refused with a plain Exception. The next line clears shuffle and mute again.
			Assert.Throws<Exception>(() => settings.Volume = 101);
			settings.Shuffle = settings.Mute = false;

			Playing(0, 1);
			player.Controls.Play();
			// With two tracks and repeat on, two skips go One to Two, then wrap back to One.
			settings.Repeat = true;
			player.Controls.Next();
			player.Controls.Next();
			Assert.Equal("One", player.CurrentTrack.Title);
			// With repeat off, skipping past the last track stops the player.
			settings.Repeat = false;
			player.Controls.Next();
			player.Controls.Next();
			Assert.Equal(PlayState.Stopped, player.PlayState);
		}

		[Fact]
		public void StopsAfterTheGivenNumberOfTrackChanges()
		{
			Playing(0, 1, 2);
			player.Controls.Play();
			// A count of 2 lets the first track change keep playing; the second stops the player
			// and resets the count to 0.
			player.AutoStopTrackCount = 2;
			player.Controls.Next();
			Assert.Equal(PlayState.Playing, player.PlayState);
			player.Controls.Next();
			Assert.Equal(PlayState.Stopped, player.PlayState);
			Assert.Equal(0, player.AutoStopTrackCount);
		}

		[Fact]
		public void FindsThePlayingItemInAPlaylist()
		{
			Playing(0, 1);
			player.Controls.Play();
			player.Controls.Next();
			Assert.Equal(1, player.CurrentPlaylist.CurrentItemIndex());
			Assert.Equal(1, player.CurrentTrack.PlayOrderIndex);
			IPlaylist elsewhere = library.NewPlaylist("Elsewhere");
			elsewhere.AddTrack(Urls[2]);
			// For a playlist that does not hold the playing track, both calls return -1.
			Assert.Equal(-1, elsewhere.CurrentItemIndex());
			Assert.Equal(-1, elsewhere.CurrentItemIndex());
			player.Controls.Stop();
		}

		[Fact]
		public void BuildsSortsAndDeletesPlaylists()
		{
			IPlaylist current = Playing(0);
			IPlaylist mix = library.NewPlaylist("Mix");
			Assert.Contains(library.Playlists, playlist => playlist.Name == "Mix");
			// AddGenre adds Three and AddArtist adds One and Two, in call order. The current
			// playlist keeps its single track, and looking Mix up again by name gives the same
			// order.
			mix.AddGenre("Jazz");
			mix.AddArtist("Ann");
			Assert.Equal(1, current.Count);
			Assert.Equal(new[] { "Three", "One", "Two" }, Titles(library.PlaylistNamed("Mix")));
			// Sorting by title is alphabetical: One, Three, Two.
			mix.SortBy("Title");
			Assert.Equal(new[] { "One", "Three", "Two" }, Titles(mix));
			// Removes the item at index 1, which is Three.
			mix.RemoveItem(mix[1]);
			Assert.Equal(new[] { "One", "Two" }, Titles(mix));
			library.DeletePlaylist("Mix");
			Assert.Null(library.PlaylistNamed("Mix"));
			Assert.DoesNotContain("Mix", library.PlaylistNames);
		}

		[Fact]
		public void ClearingTheCurrentPlaylistLeavesAnEmptyOneToAddTo()
		{
			// The bool arguments are passed as the skin tests pass them.
			IPlaylist ours = library.PlayerPalPlaylist(true, true);
			ours.AddTracks(new[] { Urls[0], Urls[1] });
			player.CurrentPlaylist = ours;
			// Setting null leaves an empty current playlist rather than none, and it still accepts
			// added tracks.
			player.CurrentPlaylist = null;
			Assert.Equal(0, player.CurrentPlaylist.Count);
			player.CurrentPlaylist.AddTracks(new[] { Urls[2] });
			Assert.Equal(new[] { "Three" }, Titles(player.CurrentPlaylist));
		}

		[Fact]
		public void QueriesAddsAndRemovesLibraryTracks()
		{
			Assert.Equal(3, library.Count);
			Assert.Equal(new[] { "One", "Two" }, Titles(library.GetByAlbum("Alpha")));
			Assert.Equal(new[] { "Three" }, Titles(library.GetByAttribute("WM/Year", "1999")));
			// Ann has two tracks but is listed once, so the list holds each author one time.
			Assert.Equal(new[] { "Ann", "Bob" }, library.GetAttributeStrings("Author", "audio").Cast<string>());
			// A null media type is refused with ArgumentNullException.
			Assert.Throws<ArgumentNullException>(() => library.GetAttributeStrings("Genre", null));
			ITrack added = library.Add(Path.Combine(Folder, "new.mp3"));
			Assert.Equal(4, library.Count);
			library.Remove(added, false);
			Assert.Equal(3, library.Count);
		}

		[Fact]
		public void AnswersTheAttributesTheSearchIndexAsksFor()
		{
			IPlaylist all = library.GetAll();
			// Sorting by acquisition date puts One last, so all[2] is the track whose fields are
			// checked below.
			all.SortBy("AcquisitionTime");
			Assert.Equal(new[] { "Two", "Three", "One" }, Titles(all));
			ITrack track = all[2];
			Assert.Equal(new DateTime(2020, 1, 3), DateTime.Parse(track.GetItemInfo("AcquisitionTime")));
			Assert.Equal("Alpha", track.GetItemInfo("albumtitle"));
			Assert.Equal("Ann", track.GetItemInfo("albumartist"));
			Assert.Equal("Ann", track.GetItemInfo("author"));
			Assert.Equal("2001", track.GetItemInfo("year"));
			Assert.Equal("Rock", track.GetItemInfo("genre"));
			Assert.Equal(Urls[0], track.GetItemInfo("sourceurl"));
			Assert.Equal(MediaType.Audio, track.MediaType);
		}

		[Fact]
		public void FindsAlbumArtBesideTheTracks()
		{
			// Alpha's art is the folder.jpg written by the static constructor, and its tracks
			// report the same path. Beta has no art file, so its lookup returns null.
			string art = library.GetArtWorkUrl("Alpha");
			Assert.True(File.Exists(art));
			Assert.Equal(art, library.GetByAlbum("Alpha")[1].GetArtWorkUrl());
			Assert.Null(library.GetArtWorkUrl("Beta"));
		}
	}
}
