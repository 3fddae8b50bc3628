using System;
using System.IO;
using System.Reflection;
using System.Threading;
using PlayerPalPlugin;
using PlayerPalPlugin.Search;
using PlayerPalPlugin.RemoteAccess;
using PlayerPalPluginSite;
using Xunit;

namespace PlayerPal.Tests
{
	/// <summary>
	/// Runs the plugin site as the tray program does, with a plugins folder filled from the build
	/// output: one player, the search index plugin and its settings file.
	/// </summary>
	public class PluginSiteTests
	{
		/// <summary>
		/// The tray program's domain: its base folder ends with a separator, as an exe's does.
		/// </summary>
		public class Tray : MarshalByRefObject
		{
			readonly Controller _controller = new Controller();
			public void Start() { _controller.Start(); }
			public void Stop() { _controller.Stop(); }
			/// <summary>Tells the iTunes player plugin, in the plugins' domain, that iTunes quits.</summary>
			public void QuitITunes()
			{
				Loader loader = (Loader)typeof(Controller).GetField("_Loader", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(_controller);
				AppDomain plugins = (AppDomain)typeof(Loader).GetField("_pluginAppDomain", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(loader);
				plugins.DoCallBack(RaiseITunesQuitting);
			}

			static void RaiseITunesQuitting()
			{
				foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
				{
					Type manager = assembly.GetType("iTunes.iTunesApplicationManager");
					EventHandler quitting = manager == null ? null : (EventHandler)manager.GetField("iTunesQuitting", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
					if (quitting != null) quitting(null, EventArgs.Empty);
				}
			}
		}

		internal static string Root()
		{
			string dir = AppDomain.CurrentDomain.BaseDirectory;
			while (!File.Exists(Path.Combine(dir, "PlayerPal.sln"))) dir = Path.GetDirectoryName(dir.TrimEnd('/'));
			return dir;
		}

		internal static Tray Start(string player, string tracks = null)
		{
			string bin = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/') + "/";
			string plugins = bin + "plugins";
			if (Directory.Exists(plugins)) Directory.Delete(plugins, true);
			Directory.CreateDirectory(plugins);
			// The search index plugin, less a player that a start may have copied beside it.
			string players = Path.Combine(Root(), "deploy/players");
			foreach (string file in Directory.GetFiles(Path.Combine(Root(), "deploy/bin/plugins")))
				if (Directory.GetFiles(players, Path.GetFileName(file), SearchOption.AllDirectories).Length == 0)
					File.Copy(file, Path.Combine(plugins, Path.GetFileName(file)));
			foreach (string file in Directory.GetFiles(Path.Combine(players, player)))
				File.Copy(file, Path.Combine(plugins, Path.GetFileName(file)));
			string library = Path.Combine(Path.GetTempPath(), "pp-pluginsite-library.txt");
			File.WriteAllText(library, tracks ??
				"/music/a/1.mp3\tOne\tAnn\tFirst\tPop\t2001\t1\t180\t2020-01-01\n" +
				"/music/a/2.mp3\tTwo\tAnn\tFirst\tPop\t2001\t2\t200\t2020-01-02\n");
			Environment.SetEnvironmentVariable("PLAYERPAL_MUSIC_LIBRARY", library);
			AppDomain domain = AppDomain.CreateDomain("Tray", null, new AppDomainSetup { ApplicationBase = bin });
			Tray tray = (Tray)domain.CreateInstanceAndUnwrap(typeof(Tray).Assembly.FullName, typeof(Tray).FullName);
			tray.Start();
			return tray;
		}

		[Theory]
		[InlineData("iTunes")]
		[InlineData("WMP")]
		public void StartPublishesThePluginsToOtherDomains(string player)
		{
			Tray controller = Start(player);
			try
			{
				IPlayer remote = RemotePlayer.Instance;
				remote.CurrentPlaylist = RemoteLibrary.Instance.GetAll();
				remote.Controls.Play();
				Assert.Equal(PlayState.Playing, remote.PlayState);
				Assert.Equal("One", remote.CurrentTrack.Title);
				remote.Controls.Pause();
				Assert.NotEqual(PlayState.Playing, remote.PlayState);
				RemoteLibrary.Instance.PlayerPalPlaylist(true, false);
				Assert.Contains(RemoteLibrary.Instance.Playlists, p => p.Name == "PlayerPal Playlist");

				ISearchIndex index = RemoteSearchIndex.Instance;
				Assert.True(index.BuildFull());
				for (int i = 0; i < 100 && index.Status != IndexingStatus.Idle; i++) Thread.Sleep(100);
				Assert.Equal(IndexingStatus.Idle, index.Status);
				Assert.Equal(2, index.Progress.TracksToIndexCount);
				Assert.NotEqual(DateTime.MinValue, index.LastBuilt);
			}
			finally
			{
				controller.Stop();
			}
		}

		[Fact]
		public void ReloadRequestStartsFreshPluginsAndStopEndsThem()
		{
			Tray controller = Start("iTunes");
			try
			{
				RemotePlayer.Instance.Settings.Volume = 10;
				controller.QuitITunes();
				int volume = 10;
				for (int i = 0; i < 150 && volume == 10; i++)
				{
					Thread.Sleep(200);
					try { volume = RemotePlayer.Instance.Settings.Volume; }
					catch (Exception) { } // while the plugins reload
				}
				Assert.NotEqual(10, volume);
				// The reload publishes the search index after the player: let it finish before the tray stops.
				bool indexAnswers = false;
				for (int i = 0; i < 150 && !indexAnswers; i++)
				{
					try { _ = RemoteSearchIndex.Instance.Status; indexAnswers = true; }
					catch (Exception) { Thread.Sleep(200); } // until the new index is published
				}
			}
			finally
			{
				controller.Stop();
			}
			Assert.ThrowsAny<Exception>(() => RemotePlayer.Instance.PlayState);
		}
	}
}
