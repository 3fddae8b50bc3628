/*
 * Tests the tray program's parts without showing a tray icon: the log mover, the context menu and
 * the main form's web-folder start-up. The menu test publishes FakeSearchIndex over .NET Remoting
 * TCP, so the menu reads its Status and its BuildFull calls are counted. It raises the menu's
 * popup by reflection, which is when the menu sets the sync item's Enabled state. The form test
 * makes Form1 without running its constructor and stops its server through the private server
 * field.
 */
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Serialization;
using System.Windows.Forms;
using PlayerPalPlugin;
using PlayerPalPlugin.Search;
using PlayerPalServerWinFormVersion;
using Xunit;

namespace PlayerPal.Tests
{
	/// <summary>The search index that the tray menu reaches on the plugin site's port.</summary>
	public class FakeSearchIndex : MarshalByRefObject, ISearchIndex
	{
		/// <summary>
		/// A public field that the test sets to choose what Status returns.
		/// </summary>
		public IndexingStatus IndexStatus;
		public int FullBuilds;
		public double AutoIncrement { get; set; }
		public DateTime LastBuilt { get { return DateTime.MinValue; } }
		public IndexingStatus Status { get { return IndexStatus; } }
		public IIndexingProgress Progress { get { return null; } }
		public IndexSettings Settings { get; set; }
		public ILibrary[] Libraries { get; set; }
		/// <summary>
		/// Counts calls so the test can see whether the menu asked for a full build.
		/// </summary>
		public bool BuildFull() { FullBuilds++; return true; }
		public bool BuildIncremental() { return false; }
		public void DeleteIndex() { }
		public DirectoryInfo IndexLocation { get { return null; } }
	}

	public class TrayTests
	{
		[Fact]
		public void LogDeleterMovesOnlyALogOverTheLimitAside()
		{
			// Both logs live in the base directory. The old last log is deleted first, so the
			// final read sees only this run's move.
			string log = AppDomain.CurrentDomain.BaseDirectory + "ppwinformserver.log";
			string last = AppDomain.CurrentDomain.BaseDirectory + "ppwinformserver_last.log";
			File.Delete(last);
			File.WriteAllText(log, "entry");
			LogDeleter deleter = new LogDeleter();
			// A five-byte log is under a 1 MB limit, so it stays.
			deleter._MaxMegabytes = 1;
			deleter.DeleteLogIfReady();
			Assert.True(File.Exists(log));
			// With a limit of 0, any non-empty log is over it and is moved to the _last file with
			// its text kept.
			deleter._MaxMegabytes = 0;
			deleter.DeleteLogIfReady();
			Assert.False(File.Exists(log));
			Assert.Equal("entry", File.ReadAllText(last));
		}

		[Fact]
		public void MenuSyncsOnlyWhenTheIndexIsNotBuildingAndExitsWithoutAsking()
		{
			FakeSearchIndex index = new FakeSearchIndex();
			// Named apart from the client channel that the remote accessors register as "tcp".
			TcpChannel channel = new TcpChannel(new Hashtable { { "port", 2210 }, { "name", "tray" } }, null, null);
			ChannelServices.RegisterChannel(channel, false);
			// Publishes this very object under the URI searchIndex, so the menu's calls land on it
			// and change FullBuilds.
			RemotingServices.Marshal(index, "searchIndex");
			// The menu empties this art cache folder; the folder is created so the test can put a
			// file in it.
			string cache = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\PlayerPal\\iTunesArtCache\\";
			Directory.CreateDirectory(cache);
			PlayerPalMenu menu = new PlayerPalMenu(new ContextMenu());
			int exits = 0;
			menu.ExitApplicationClicked += delegate { exits++; };
			// Exit is the last item in the menu.
			MenuItem exit = menu._Menu.MenuItems[menu._Menu.MenuItems.Count - 1];
			// OnPopup is not public, so it is called by reflection to do what opening the menu
			// does.
			MethodInfo popup = typeof(Menu).Assembly.GetType("System.Windows.Forms.ContextMenu").GetMethod("OnPopup", BindingFlags.NonPublic | BindingFlags.Instance);
			try
			{
				// While the index reports Indexing, the popup disables sync.
				index.IndexStatus = IndexingStatus.Indexing;
				popup.Invoke(menu._Menu, new object[] { EventArgs.Empty });
				Assert.False(menu._SyncMusicMenuItem.Enabled);
				// The click still runs. It empties the art cache but starts no full build while
				// the index is busy.
				File.WriteAllText(cache + "art.jpg", "");
				menu._SyncMusicMenuItem.PerformClick();
				Assert.False(File.Exists(cache + "art.jpg"));
				Assert.Equal(0, index.FullBuilds);

				// Once Idle, the popup enables sync and a click asks for exactly one full build.
				index.IndexStatus = IndexingStatus.Idle;
				popup.Invoke(menu._Menu, new object[] { EventArgs.Empty });
				Assert.True(menu._SyncMusicMenuItem.Enabled);
				menu._SyncMusicMenuItem.PerformClick();
				Assert.Equal(1, index.FullBuilds);
				// Exit raises its event once, with no prompt blocking the click.
				exit.PerformClick();
				Assert.Equal(1, exits);
			}
			finally
			{
				// Undoing the publishing and the channel in finally frees the port and the channel
				// name for later tests.
				RemotingServices.Disconnect(index);
				ChannelServices.UnregisterChannel(channel);
			}
			// With the plugin site gone, Exit still closes the program.
			exit.PerformClick();
			Assert.Equal(2, exits);
		}

		[Fact]
		public void WebFolderArgumentServesAnExistingFolderAndRefusesAnyOther()
		{
			// GetUninitializedObject skips the constructor, so no window or controls are made.
			Form1 form = (Form1)FormatterServices.GetUninitializedObject(typeof(Form1));
			// Keeps the finalizer from running on a form whose constructor never ran.
			GC.SuppressFinalize(form);
			// A missing folder throws a plain Exception whose message names the webfolder
			// argument.
			Exception refused = Assert.Throws<Exception>(() => form.StartPlayerPalWebServer("/no/such/folder"));
			Assert.Contains("webfolder", refused.Message);

			string site = Path.Combine(Path.GetTempPath(), "webfolder-" + Guid.NewGuid());
			Directory.CreateDirectory(site);
			File.WriteAllText(Path.Combine(site, "ping.htm"), "pong");
			// An existing folder is served at the site root on port 8211.
			form.StartPlayerPalWebServer(site);
			try
			{
				HttpStatusCode status;
				Assert.Equal("pong", WebServerTests.Get("http://localhost:8211/ping.htm", out status));
			}
			finally
			{
				((Cassini.Server)typeof(Form1).GetField("server", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form)).Stop();
				// The unique temp folder is removed after the server is stopped.
				Directory.Delete(site, true);
			}
		}
	}
}
