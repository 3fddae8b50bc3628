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
		static string Root()
		{
			string dir = AppDomain.CurrentDomain.BaseDirectory;
			while (!File.Exists(Path.Combine(dir, "PlayerPal.sln"))) dir = Path.GetDirectoryName(dir.TrimEnd('/'));
			return dir;
		}

		static Controller Start(string player)
		{
			string plugins = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "plugins");
			if (Directory.Exists(plugins)) Directory.Delete(plugins, true);
			Directory.CreateDirectory(plugins);
			foreach (string from in new[] { "deploy/players/" + player, "deploy/bin/plugins" })
				foreach (string file in Directory.GetFiles(Path.Combine(Root(), from)))
					File.Copy(file, Path.Combine(plugins, Path.GetFileName(file)));
			string library = Path.Combine(Path.GetTempPath(), "pp-pluginsite-library.txt");
			File.WriteAllText(library,
				"/music/a/1.mp3\tOne\tAnn\tFirst\tPop\t2001\t1\t180\t2020-01-01\n" +
				"/music/a/2.mp3\tTwo\tAnn\tFirst\tPop\t2001\t2\t200\t2020-01-02\n");
			Environment.SetEnvironmentVariable("PLAYERPAL_MUSIC_LIBRARY", library);
			Controller controller = new Controller();
			controller.Start();
			return controller;
		}

		[Theory]
		[InlineData("iTunes")]
		[InlineData("WMP")]
		public void StartPublishesThePluginsToOtherDomains(string player)
		{
			Controller controller = Start(player);
			try
			{
				IPlayer remote = RemotePlayer.Instance;
				remote.CurrentPlaylist = RemoteLibrary.Instance.GetAll();
				remote.Controls.Play();
				Assert.Equal(PlayState.Playing, remote.PlayState);
				Assert.Equal("One", remote.CurrentTrack.Title);
				remote.Controls.Pause();
				Assert.Equal(PlayState.Paused, remote.PlayState);
				Assert.NotEmpty(RemoteLibrary.Instance.Playlists);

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
			Controller controller = Start("WMP");
			try
			{
				RemotePlayer.Instance.Settings.Volume = 10;
				Loader loader = (Loader)typeof(Controller).GetField("_Loader", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(controller);
				loader._Reload = true;
				Thread.Sleep(4000);
				Assert.NotEqual(10, RemotePlayer.Instance.Settings.Volume);
			}
			finally
			{
				controller.Stop();
			}
			Assert.ThrowsAny<Exception>(() => RemotePlayer.Instance.PlayState);
		}
	}
}
