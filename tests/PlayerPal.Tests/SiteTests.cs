/*
 * Serves a copy of the deployed website locally and checks its pages over HTTP. SiteFixture is
 * shared by every SiteTests test. It starts the plugin site with the WMP player, copies the site
 * to a temporary folder and adds the Test skin. It then builds the index and starts Cassini.Server
 * on a free port. The tests fetch pages through WebServerTests.Get, sending the Test skin cookie
 * unless given other cookies, and Dispose stops the server, then the tray, then deletes the copy.
 */
using System;
using System.IO;
using System.Net;
using System.Threading;
using PlayerPalPlugin.RemoteAccess;
using PlayerPalPlugin.Search;
using Xunit;

namespace PlayerPal.Tests
{
	/// <summary>
	/// The site as the build deploys it, served by the Cassini stand-in, with the plugin site
	/// running the WMP stand-in and a built index. The copy of the site gets a small skin "Test".
	/// </summary>
	public class SiteFixture : IDisposable
	{
		public readonly string Root;
		/// <summary>
		/// Field initializers run before the constructor body, so the plugin site is already
		/// published when BuildIndex reaches RemoteSearchIndex.
		/// </summary>
		readonly PluginSiteTests.Tray _tray = PluginSiteTests.Start("WMP");
		readonly string _site = Path.Combine(Path.GetTempPath(), "pp-site-" + Guid.NewGuid());
		readonly Cassini.Server _server;

		public SiteFixture()
		{
			string deployed = Path.Combine(PluginSiteTests.Root(), "deploy/website");
			// Creates the directory tree first and then copies the files; Substring keeps each
			// path relative to the deployed folder.
			foreach (string dir in Directory.GetDirectories(deployed, "*", SearchOption.AllDirectories))
				Directory.CreateDirectory(_site + dir.Substring(deployed.Length));
			foreach (string file in Directory.GetFiles(deployed, "*", SearchOption.AllDirectories))
				File.Copy(file, _site + file.Substring(deployed.Length));
			Directory.CreateDirectory(Path.Combine(_site, "Skins/Test/help"));
			File.WriteAllText(Path.Combine(_site, "Skins/Test/DefaultView.ascx"), "<%@ Control Inherits=\"CalraNix.PlayerPal.Skinning.View\" %>test view");
			// Each help file holds only its own name in brackets, so a page shows which files it
			// wrote and in what order.
			foreach (string help in new[] { "master_header", "indexview", "master_footer" })
				File.WriteAllText(Path.Combine(_site, "Skins/Test/help/" + help + ".htm"), "[" + help + "]");
			BuildIndex();
			int port = WebServerTests.FreePort();
			Root = "http://localhost:" + port + "/";
			_server = new Cassini.Server(port, "/", _site);
			_server.Start();
		}

		public static void BuildIndex()
		{
			// Asks for a full build only when the index is Idle, so a build already running is not
			// asked for twice; WaitForIndex then waits up to 200 × 100 ms = 20 s.
			if (RemoteSearchIndex.Instance.Status == IndexingStatus.Idle) RemoteSearchIndex.Instance.BuildFull();
			WaitForIndex();
		}

		public static void WaitForIndex()
		{
			for (int i = 0; i < 200 && RemoteSearchIndex.Instance.Status != IndexingStatus.Idle; i++) Thread.Sleep(100);
		}

		public void Dispose()
		{
			_server.Stop();
			_tray.Stop();
			Directory.Delete(_site, true);
		}
	}

	public class SiteTests : IClassFixture<SiteFixture>
	{
		readonly SiteFixture _site;

		public SiteTests(SiteFixture site)
		{
			_site = site;
		}

		/// <summary>
		/// A fresh container holding skin=Test for the site root.
		/// </summary>
		CookieContainer Skinned()
		{
			CookieContainer cookies = new CookieContainer();
			cookies.Add(new Uri(_site.Root), new Cookie("skin", "Test"));
			return cookies;
		}

		string Get(string page, CookieContainer cookies = null, string form = null, string language = null)
		{
			HttpStatusCode status;
			// The status code is discarded; callers check only the body.
			return WebServerTests.Get(_site.Root + page, out status, cookies ?? Skinned(), form, language);
		}

		[Fact]
		public void DefaultBuildsTheIndexFirstThenShowsTheSkinView()
		{
			// With the index deleted, the first request shows build progress ("Scanned"); once the
			// build ends, the skin's view is shown.
			RemoteSearchIndex.Instance.DeleteIndex();
			string page = Get("default.aspx");
			Assert.Contains("Scanned", page);
			SiteFixture.WaitForIndex();
			page = Get("default.aspx");
			Assert.Contains("test view", page);
			Assert.Contains("<link rel=\"stylesheet\" type=\"text/css\" href=\"Skins/Test/style.css\" /></head>", page);
		}

		[Fact]
		public void IndexStatusCountsTheTracksAndShowsTheFinishedPanel()
		{
			string page = Get("_indexstatus.aspx");
			// The library written by PluginSiteTests.Start holds two tracks.
			Assert.Contains("Scanned 2 of 2", page);
			Assert.Contains("<a href=\"default.aspx\">", page);
			Assert.DoesNotContain("updateProgress", page);
		}

		[Fact]
		public void SettingsListsTheSkinsAndStoresTheChoiceInACookie()
		{
			// An empty container sends no skin, and it collects the cookie the postback sets.
			CookieContainer cookies = new CookieContainer();
			string page = Get("_settings.aspx", cookies);
			Assert.Contains("<option value=\"Test\">Test</option>", page);
			// Posts the page's view state and event validation back with skins=Test as the event
			// target, as the drop-down's postback would.
			page = Get("_settings.aspx", cookies, WebServerTests.Field(page, "__VIEWSTATE") + WebServerTests.Field(page, "__EVENTVALIDATION") + "__EVENTTARGET=skins&skins=Test");
			Assert.Contains("url=default.aspx", page);
			Assert.Equal("Test", cookies.GetCookies(new Uri(_site.Root))["skin"].Value);
		}

		[Fact]
		public void ResetClearsTheCookiesAndReturnsToSettings()
		{
			CookieContainer cookies = Skinned();
			Assert.Contains("url=_settings.aspx", Get("reset.aspx", cookies));
			Assert.Null(cookies.GetCookies(new Uri(_site.Root))["skin"]);
		}

		[Fact]
		public void SorryExplainsAnError()
		{
			// A view path that climbs out of the help folder shows the error page instead.
			string page = Get("help.aspx?view=../../web");
			Assert.Contains("What happened?", page);
			Assert.Contains("The requested help page does not exist.", page);
			Assert.Contains("How will this affect you?", page);
			Assert.Contains("<a href=\"reset.aspx\">Reset skin selection</a>", page);
		}

		[Fact]
		public void HelpWritesTheSkinHelpFiles()
		{
			// The header, view and footer help files are written in that order.
			Assert.StartsWith("[master_header][indexview][master_footer]", Get("help.aspx?view=indexview"));
		}

		[Fact]
		public void StatsShowsTheIndexLocationAndStatus()
		{
			string page = Get("stats.aspx");
			Assert.Contains("Location:" + RemoteSearchIndex.Instance.IndexLocation.FullName, page);
			Assert.Contains("Status:" + RemoteSearchIndex.Instance.Status, page);
		}

		[Fact]
		public void AboutShowsTheCreditAndVersion()
		{
			Assert.Matches("written by CalraNix.*Version:1\\.0\\.0\\.0", Get("about.aspx"));
			// A browser's first language may carry a quality or name a culture the machine lacks.
			foreach (string language in new[] { "de;q=0.8", "x-klingon" })
				Assert.Contains("written by CalraNix", Get("about.aspx", language: language));
		}

		[Fact]
		public void TrialExpiredShowsItsMessage()
		{
			Assert.Contains("Your PlayerPal trial has expired", Get("TrialExpired.aspx"));
		}

		[Fact]
		public void TestListListsItsFolder()
		{
			// The page lists the files of its folder but leaves itself out.
			string page = Get("Tests/_testlist.aspx");
			Assert.Contains("Test.ascx", page);
			Assert.DoesNotContain("_testlist.aspx", page);
		}
	}
}
