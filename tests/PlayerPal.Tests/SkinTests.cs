/*
 * Drives the deployed web site end to end over HTTP, once for each of the two player kinds,
 * against a plugin site holding a fixed three-album library. SkinSite writes the music folder and
 * library text, builds and waits for the search index, then hosts the website folder on a free
 * port. xUnit shares one SkinSite per test class through IClassFixture, and each concrete test
 * class hands its site to SkinTests. Every test starts from a GET of default.aspx and feeds each
 * returned page into the next Post, Click, Link or Choose, so view state and control names carry
 * forward page by page. The player is reached through one shared instance, so the SkinTests
 * constructor stops it and reloads the whole library as its playlist before each test.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using PlayerPalPlugin;
using PlayerPalPlugin.RemoteAccess;
using PlayerPalPlugin.Search;
using Xunit;

namespace PlayerPal.Tests
{
	/// <summary>
	/// The plugin site with one player stand-in and a built index, and the deployed site over it.
	/// The library: album Blue by Ann (12 tracks, with art), Red by Bob and Green by Cid; the
	/// unlicensed index spoils every second album document.
	/// </summary>
	public abstract class SkinSite : IDisposable
	{
		/// <summary>
		/// Base address ending in a slash; page names are appended to it.
		/// </summary>
		public readonly string Url;
		readonly PluginSiteTests.Tray _Tray;
		readonly Cassini.Server _Server;

		protected SkinSite(string player)
		{
			// A fixed name under the temp path, so reruns reuse the folder. Only the blue folder
			// is created and given art; the red and green tracks exist only as library lines.
			string music = Path.Combine(Path.GetTempPath(), "pp-skin-music");
			Directory.CreateDirectory(Path.Combine(music, "blue"));
			// A 40x20 JPEG beside the Blue tracks. The now-playing test expects it served at
			// 100x50, which keeps the same 2:1 shape.
			using (Bitmap art = new Bitmap(40, 20)) art.Save(Path.Combine(music, "blue", "folder.jpg"), ImageFormat.Jpeg);
			StringBuilder library = new StringBuilder();
			// Each line is tab-separated: path, title, artist, album, genre, year, track number, a
			// number, then the date the track was added. The date reads back as AcquisitionTime in
			// WmpTests.
			for (int i = 1; i <= 12; i++)
				library.AppendFormat("{0}/blue/{1}.mp3\tBlue {1}\tAnn\tBlue\tPop\t2001\t{1}\t180\t2020-01-01\n", music, i);
			// Red and Green follow the twelve Blue tracks, so the whole-library playlist has 14
			// entries, with Red 1 at index 12. The playlist tests rely on both facts.
			library.Append(music + "/red/1.mp3\tRed 1\tBob\tRed\tRock\t1999\t1\t150\t2020-01-02\n");
			library.Append(music + "/green/1.mp3\tGreen 1\tCid\tGreen\tJazz\t1990\t1\t150\t2020-01-03\n");
			// Start takes the player kind and the library text. The returned tray is stopped in
			// Dispose.
			_Tray = PluginSiteTests.Start(player, library.ToString());
			// The index is built in full, and the wait lets the build finish before the web server
			// starts, so the first search already sees all three albums.
			RemoteSearchIndex.Instance.BuildFull();
			SiteFixture.WaitForIndex();
			int port = WebServerTests.FreePort();
			// The site root is deploy/website under the repository root, mounted at virtual path
			// "/".
			_Server = new Cassini.Server(port, "/", Path.Combine(PluginSiteTests.Root(), "deploy/website"));
			_Server.Start();
			Url = "http://localhost:" + port + "/";
		}

		/// <summary>
		/// Stops the two servers in the reverse of their start order.
		/// </summary>
		public void Dispose()
		{
			_Server.Stop();
			_Tray.Stop();
		}
	}

	public class WmpSkinSite : SkinSite { public WmpSkinSite() : base("WMP") { } }
	public class ITunesSkinSite : SkinSite { public ITunesSkinSite() : base("iTunes") { } }
	public class WmpSkinTests : SkinTests, IClassFixture<WmpSkinSite> { public WmpSkinTests(WmpSkinSite site) : base(site) { } }
	public class ITunesSkinTests : SkinTests, IClassFixture<ITunesSkinSite> { public ITunesSkinTests(ITunesSkinSite site) : base(site) { } }

	/// <summary>
	/// Each job of the default skin, driven as a browser does: a GET of default.aspx, then
	/// postbacks of the form it returned.
	/// </summary>
	public abstract class SkinTests
	{
		readonly string _Site;
		/// <summary>
		/// xUnit makes a new instance of the test class for each test, so every test starts with an
		/// empty container except for the skin cookie.
		/// </summary>
		readonly CookieContainer _Cookies = new CookieContainer();
		/// <summary>
		/// Always reads RemotePlayer.Instance, the same player the site drives, so assertions see
		/// the state that the postbacks changed.
		/// </summary>
		IPlayer Player { get { return RemotePlayer.Instance; } }

		protected SkinTests(SkinSite site)
		{
			_Site = site.Url;
			// The skin cookie makes the site render PDAClassic. Several assertions match paths
			// under /Skins/PDAClassic.
			_Cookies.Add(new Uri(_Site), new Cookie("skin", "PDAClassic"));
			// Stopping the player and reloading the whole library undoes what an earlier test on
			// the shared player left behind.
			Player.Controls.Stop();
			Player.CurrentPlaylist = RemoteLibrary.Instance.GetAll();
		}

		/// <summary>
		/// The page body is the assertion message, so a failed request shows the server's error
		/// page.
		/// </summary>
		string Get(string page = "default.aspx")
		{
			HttpStatusCode status;
			string html = WebServerTests.Get(_Site + page, out status, _Cookies);
			Assert.True(status == HttpStatusCode.OK, html);
			return html;
		}

		/// <summary>
		/// Requires whitespace before the attribute name, so "name" does not match inside another
		/// attribute such as "data-name". For example, Attr("&lt;input type=\"hidden\"
		/// value=\"a&amp;amp;b\"&gt;", "value") returns "a&amp;b". Returns null when the attribute
		/// is absent. The name goes into the pattern unescaped.
		/// </summary>
		static string Attr(string tag, string name)
		{
			Match m = Regex.Match(tag, "\\s" + name + "=\"([^\"]*)\"", RegexOptions.IgnoreCase);
			return m.Success ? WebUtility.HtmlDecode(m.Groups[1].Value) : null;
		}

		/// <summary>
		/// Returns one "&amp;name=value" pair with both parts escaped. For example, ("v$volume",
		/// "30") gives "&amp;v%24volume=30". Post starts its body with a bare "__EVENTARGUMENT=",
		/// so each pair's leading ampersand always joins it correctly.
		/// </summary>
		static string Field(string name, string value)
		{
			return "&" + Uri.EscapeDataString(name) + "=" + Uri.EscapeDataString(value);
		}

		/// <summary>Posts the form back as a browser does: its hidden and text fields, each list's selection, then the changes.</summary>
		string Post(string html, string target, params string[] changes)
		{
			// The event argument is always empty. The target is the control whose event should
			// fire, or "" for a button click.
			StringBuilder form = new StringBuilder("__EVENTARGUMENT=" + Field("__EVENTTARGET", target));
			// Only hidden and text inputs are copied. Image buttons and submit buttons reach the
			// form only through changes. The event fields are skipped because they were already
			// written. Any field named in changes is skipped so that the change replaces it
			// instead of being sent twice.
			foreach (Match m in Regex.Matches(html, "<input[^>]*>"))
			{
				string type = Attr(m.Value, "type"), name = Attr(m.Value, "name");
				if ((type == "hidden" || type == "text") && !name.StartsWith("__EVENTT") && !name.StartsWith("__EVENTA") && Array.Find(changes, c => c.StartsWith(name + "=")) == null)
					form.Append(Field(name, Attr(m.Value, "value") ?? ""));
			}
			// The name must be the first attribute after "<select ". Singleline lets the options
			// span lines, and the lazy match keeps each list separate.
			foreach (Match m in Regex.Matches(html, "<select name=\"([^\"]*)\"[^>]*>(.*?)</select>", RegexOptions.Singleline))
			{
				// Needs selected="selected" written before value. A list with no such option adds
				// no field.
				Match option = Regex.Match(m.Groups[2].Value, "<option selected=\"selected\" value=\"([^\"]*)\"");
				if (option.Success && Array.Find(changes, c => c.StartsWith(m.Groups[1].Value + "=")) == null)
					form.Append(Field(m.Groups[1].Value, WebUtility.HtmlDecode(option.Groups[1].Value)));
			}
			// Changes come in "name=value" form and are split at the first '=', so a value may
			// hold '=' or be empty. For example, "v$quickSearch$searchTextBox=" sends an empty
			// text box.
			foreach (string change in changes)
			{
				int equals = change.IndexOf('=');
				form.Append(Field(change.Substring(0, equals), change.Substring(equals + 1)));
			}
			HttpStatusCode status;
			// Always posts to default.aspx with the same cookies as the GETs.
			string reply = WebServerTests.Get(_Site + "default.aspx", out status, _Cookies, form.ToString());
			Assert.True(status == HttpStatusCode.OK, reply);
			return reply;
		}

		/// <summary>Clicks an image button.</summary>
		string Click(string html, string name)
		{
			// Failing here gives a clear message when the button is missing, instead of a postback
			// that silently does nothing.
			Assert.Contains("name=\"" + name + "\"", html);
			return Post(html, "", name + ".x=1", name + ".y=1");
		}

		/// <summary>Follows a postback link, found by its text.</summary>
		string Link(string html, string text, int which = 0)
		{
			// Matches __doPostBack with HTML-encoded quotes and the anchor text exactly, and
			// captures the target up to the next '&'. The value of which picks the match in page
			// order; for example, ("Add", 1) follows the second Add link.
			MatchCollection links = Regex.Matches(html, "__doPostBack\\(&#39;([^&]*)&#39;,&#39;&#39;\\)\">" + Regex.Escape(text) + "</a>");
			Assert.True(links.Count > which, text);
			return Post(html, links[which].Groups[1].Value);
		}

		/// <summary>Changes a list that posts back at once.</summary>
		string Choose(string html, string name, string value)
		{
			// Sends the list's own name as the event target together with its new value, as a list
			// that posts back on change does.
			return Post(html, name, name + "=" + value);
		}

		[Fact]
		public void TransportPlaysPausesAndSkips()
		{
			// The same v$play button is used for both actions: the first click plays and swaps its
			// image to pause, and the last click stops playing.
			string html = Click(Get(), "v$play");
			Assert.Equal(PlayState.Playing, Player.PlayState);
			Assert.Contains("Images/pause.gif", html);
			html = Click(html, "v$next");
			Assert.Equal("Blue 2", Player.CurrentTrack.Title);
			html = Click(html, "v$previous");
			Assert.Equal("Blue 1", Player.CurrentTrack.Title);
			// The test checks only that the player is no longer Playing, which allows either
			// paused or stopped.
			html = Click(html, "v$play");
			Assert.NotEqual(PlayState.Playing, Player.PlayState);
			Assert.Contains("Images/play.gif", html);
		}

		[Fact]
		public void NowPlayingShowsTheTrackAndItsArtAndRatesIt()
		{
			// Play starts at Blue 1 because the constructor reloaded the library in order.
			Player.Controls.Play();
			string html = Get();
			Assert.Contains("<span class=\"title\">Blue 1</span> - Ann (Blue)", html);
			// The src is HTML-decoded because attribute text may hold &amp;. It is relative to the
			// site, so it is appended to _Site.
			string art = WebUtility.HtmlDecode(Regex.Match(html, "name=\"v\\$nowArt\"[^>]*src=\"([^\"]*)\"").Groups[1].Value);
			using (WebClient client = new WebClient())
			using (Image image = Image.FromStream(new MemoryStream(client.DownloadData(_Site + art))))
			{
				Assert.Equal("image/jpeg", client.ResponseHeaders["Content-Type"]);
				Assert.Equal(new Size(100, 50), image.Size);
			}
			// Star buttons are numbered from zero, so rating$2 sets a rating of 3 and the page
			// then draws three good stars.
			html = Click(html, "v$rating$2");
			Assert.Equal(3, Player.CurrentTrack.Rating);
			Assert.Equal(3, Regex.Matches(html, "Images/goodstar.gif").Count);
		}

		[Fact]
		public void ModesToggleAsImagesAndLinksAndVolumeSets()
		{
			// All three modes start off, so each first click turns one on.
			Player.Settings.Shuffle = Player.Settings.Repeat = Player.Settings.Mute = false;
			string first = Get();
			string html = Click(first, "v$shuffleToggle");
			Assert.True(Player.Settings.Shuffle);
			Assert.Contains("Shuffle is on", html);
			// Shuffle stays on, which shows that re-posting the old page did not flip it back.
			// That reply is discarded, so html still holds the page from the first click.
			Click(first, "v$shuffleToggle"); // a refresh posts the same page again
			Assert.True(Player.Settings.Shuffle);
			// The link text is the status line itself, and following it turns the mode off.
			html = Link(html, "Shuffle is on");
			Assert.False(Player.Settings.Shuffle);
			html = Click(html, "v$repeatToggle");
			Assert.True(Player.Settings.Repeat);
			Assert.Contains("Images/repeaton.gif", html);
			html = Link(html, "Repeat is on");
			Assert.False(Player.Settings.Repeat);
			html = Click(html, "v$muteToggle");
			Assert.True(Player.Settings.Mute);
			Assert.Contains("Mute is on", html);
			html = Link(html, "Mute is on");
			Assert.False(Player.Settings.Mute);
			html = Choose(html, "v$volume", "30");
			Assert.Equal(30, Player.Settings.Volume);
			// The button named ctl07 sets volume 70 and is then drawn with the selected image.
			html = Click(html, "v$volumeButtons$ctl07");
			Assert.Equal(70, Player.Settings.Volume);
			Assert.Contains("name=\"v$volumeButtons$ctl07\" src=\"/Skins/PDAClassic/Images/volumeselected.gif\"", html);
		}

		[Fact]
		public void StopAfterTracksSetsTheCount()
		{
			// Choosing 2 in the list sets the auto-stop count, and the reply keeps 2 selected.
			string html = Choose(Get(), "v$playMore", "2");
			Assert.Equal(2, Player.AutoStopTrackCount);
			Assert.Contains("<option selected=\"selected\" value=\"2\">", html);
			// Sets the count back to 0 so later tests on the shared player do not stop early. The
			// reply is not needed.
			Choose(html, "v$playMore", "0");
		}

		[Fact]
		public void PlaylistPagesMarkThePlayingTrackAndPlaylistsAreChosenAndCleared()
		{
			Player.Controls.Play();
			// Ten skips from Blue 1 reach Blue 11, the eleventh track. It is not marked on the
			// first page but is on the second, so the first page holds at most ten tracks.
			for (int i = 0; i < 10; i++) Player.Controls.Next();
			string html = Get();
			Assert.Contains("Playlist (14)", html);
			Assert.DoesNotContain("class=\"playing\"", html);
			// The pager's next control is posted as the event target directly, without looking it
			// up by link text.
			html = Post(html, "v$playlist$pgr1$_next");
			Assert.Contains("<span class=\"playing\">Blue 11</span>", html);
			// Hiding and showing the playlist returns to the same page, with Blue 11 still marked.
			html = Click(html, "v$playlistToggle");
			Assert.DoesNotContain("class=\"playing\"", html);
			html = Click(html, "v$playlistToggle");
			Assert.Contains("<span class=\"playing\">Blue 11</span>", html);

			// Adds Red 1 by its URL; it sits at index 12 of the whole-library playlist.
			IPlaylist mix = RemoteLibrary.Instance.PlayerPalPlaylist(true, true);
			mix.AddTracks(new[] { Player.CurrentPlaylist[12].Url });
			html = Get();
			Assert.Contains(mix.Name + "<br />", html);
			// Choosing the mix makes it current and starts its only track.
			html = Choose(html, "v$playlistChoice", mix.Name);
			Assert.Equal("Red 1", Player.CurrentTrack.Title);
			Assert.Contains("Playlist (1)", html);
			// The library is reloaded first so that playlistBox's own loading of the mix can be
			// seen in the count.
			Player.CurrentPlaylist = RemoteLibrary.Instance.GetAll();
			html = Choose(Get(), "v$playlistBox", mix.Name);
			Assert.Equal(1, Player.CurrentPlaylist.Count);
			// Clearing both stops playback and empties the list.
			html = Click(html, "v$playlistControls$clearPlaylist");
			Assert.NotEqual(PlayState.Playing, Player.PlayState);
			Assert.Contains("Playlist (0)", html);
		}

		[Fact]
		public void SearchFindsAlbumsAndTracksPagesAndPicksAtRandom()
		{
			// The text box and the Go button are both sent as changes; the button's name=Go pair
			// is how a browser reports that submit button.
			string html = Post(Get(), "", "v$searchBar$stb=blu", "v$searchBar$sb=Go");
			Assert.Contains("<h3>Blue</h3>", html);
			Assert.Contains("12. Blue 12", html);
			// Switching the restriction to track posts back and lists the tracks. The pager's next
			// control then brings Blue 12.
			html = Choose(html, "v$searchBar$srl", "track");
			Assert.Contains("Blue 1 - Ann", html);
			html = Post(html, "v$tracksFound$pgr1$_next");
			Assert.Contains("Blue 12 - Ann", html);
			// Uses the second search form on the page, whose fields are sent as changes.
			html = Post(html, "", "v$quickSearch$searchRestrictionList=track", "v$quickSearch$searchTextBox=green", "v$quickSearch$searchGoButton=Go");
			Assert.Contains("Green 1 - Cid", html);
			Assert.DoesNotContain("Blue 1 - Ann", html);
			// An empty album search lists albums, and one of them is the Green link followed next.
			html = Post(html, "", "v$quickSearch$searchRestrictionList=album", "v$quickSearch$searchTextBox=", "v$quickSearch$searchGoButton=Go");
			html = Link(html, "Green");
			Assert.Contains("<h3>Green</h3>", html);
			Assert.Contains("1. Green 1", html);
			Assert.Contains("albumtitle=Green", html);
			// Regex.Escape in Link makes "?" literal. The random pick leaves exactly one playTrack
			// control in the results.
			html = Link(html, "?");
			Assert.Single(Regex.Matches(html, "tracksFound\\$dl\\$ctl\\d+\\$playTrack"));
		}

		[Fact]
		public void BrowsingByLetterFieldAndLibraryPlaysAndAddsTheResults()
		{
			string html = Get();
			// The genre section is not rendered until browsing by genre is chosen.
			Assert.DoesNotContain("id=\"v_library_byGenre\"", html);
			html = Link(html, "G");
			Assert.Contains("<h3>Green</h3>", html);
			Assert.DoesNotContain(">Blue</a>", html);
			// Choosing Ann shows one album, Blue, under her name.
			html = Choose(html, "v$browser$vl", "Ann");
			Assert.Contains("Ann (1)", html);
			Assert.Contains("<h3>Blue</h3>", html);
			Assert.Contains("&nbsp;&nbsp;Blue<br />", html);
			// The first Play link replaces the playlist with Blue's twelve tracks and starts
			// playing.
			html = Link(html, "Play", 0);
			Assert.Equal(12, Player.CurrentPlaylist.Count);
			Assert.Equal(PlayState.Playing, Player.PlayState);
			// Switching to browse by genre shows genre counts and removes the artist section.
			html = Choose(html, "v$library$browse_by", "genrekey");
			Assert.Contains("Jazz (1)", html);
			Assert.DoesNotContain("id=\"v_library_byArtist\"", html);
			// The second Add link appends one track: 12 + 1 = 13.
			Link(html, "Add", 1);
			Assert.Equal(13, Player.CurrentPlaylist.Count);
		}

		[Fact]
		public void IndexStatusShowsAndTheLinkRebuildsIt()
		{
			string html = Get();
			Assert.Contains("The search index is ready.", html);
			DateTime built = RemoteSearchIndex.Instance.LastBuilt;
			// Waits over a second so a new LastBuilt can compare strictly greater than built.
			Thread.Sleep(1100);
			Link(html, "Rebuild the search index");
			// Polls up to 100 times at 100 ms, about ten seconds. Both conditions are needed,
			// because the status can still read Idle before the rebuild starts.
			for (int i = 0; i < 100 && (RemoteSearchIndex.Instance.Status != IndexingStatus.Idle || RemoteSearchIndex.Instance.LastBuilt == built); i++) Thread.Sleep(100);
			Assert.True(RemoteSearchIndex.Instance.LastBuilt > built);
			Assert.Contains("Blue", Get());
		}

		[Fact]
		public void SkinListChoosesASkinAndHelpComesFromIt()
		{
			// The copied skin holds only DefaultView.ascx.
			string copy = Path.Combine(PluginSiteTests.Root(), "deploy/website/Skins/Copy");
			Directory.CreateDirectory(copy);
			// Overwrite is on, so a copy left by an earlier run does not throw.
			File.Copy(Path.Combine(PluginSiteTests.Root(), "deploy/website/Skins/PDAClassic/DefaultView.ascx"), Path.Combine(copy, "DefaultView.ascx"), true);
			try
			{
				// The reply to a skin change points back to default.aspx with view DefaultView,
				// and the next GET uses the new skin's stylesheet.
				string html = Choose(Get(), "v$skins", "Copy");
				Assert.Contains("url=default.aspx?view=DefaultView", html);
				Assert.Contains("Skins/Copy/style.css", Get());
			}
			finally
			{
				// The copy is removed even when an assertion fails, so the deploy folder keeps
				// only its own skins.
				Directory.Delete(copy, true);
			}
			Assert.Contains("PlayerPal help", Get("help.aspx"));
		}
	}
}
