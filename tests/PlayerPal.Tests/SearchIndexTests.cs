/*
 * Runs LuceneSearchIndex in a separate AppDomain and checks what it writes to disk. The
 * constructor writes a tab-separated library file, creates the domain and asks a PluginHost there
 * for the library. Each test starts indexes through Start, which records them so that Dispose can
 * stop them before deleting the folder. Builds run in the background, so tests poll Status with
 * WaitWhileIndexing. Values then opens the Lucene index directly to read the stored fields.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Lucene.Net.Index;
using Lucene.Net.Search;
using PlayerPalPlugin;
using PlayerPalPlugin.Search;
using PlayerPalSearchIndexPlugin;
using WMPPlugin;
using Xunit;

namespace PlayerPal.Tests
{
	/// <summary>
	/// Starts the search index plugin in an AppDomain of its own, as the plugin site does, with the
	/// WMP library made there from the library file written here (the stand-in player is one per
	/// domain). The index goes under a temporary common application data folder. The domains stay
	/// loaded: Mono crashes when several of them are unloaded in one run.
	/// </summary>
	public class SearchIndexTests : IDisposable
	{
		/// <summary>Runs in the plugin domain: makes the library and starts the index there.</summary>
		public class PluginHost : MarshalByRefObject
		{
			/// <summary>
			/// The library reads the variable only on first use, so Count forces that read while
			/// the variable points at the file; the previous value is restored afterwards.
			/// </summary>
			public ILibrary MakeLibrary(string libraryFile)
			{
				string before = Environment.GetEnvironmentVariable("PLAYERPAL_MUSIC_LIBRARY");
				Environment.SetEnvironmentVariable("PLAYERPAL_MUSIC_LIBRARY", libraryFile);
				WmpLibrary library = new WmpLibrary();
				// The stand-in player reads the library file when it is first used.
				int count = library.Count;
				Environment.SetEnvironmentVariable("PLAYERPAL_MUSIC_LIBRARY", before);
				return library;
			}

			/// <summary>
			/// Reads IndexSettings.xml from the plugin domain's base folder and indexes only the
			/// given library, with its data under dataPath.
			/// </summary>
			public ISearchIndex Start(string dataPath, ILibrary library)
			{
				LuceneSearchIndex index = new LuceneSearchIndex();
				string config = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "IndexSettings.xml");
				index.Start(new SearchPluginSettings(dataPath, config, new ILibrary[] { library }, false));
				return index;
			}
		}

		/// <summary>The library, but GetAll throws Failure while it is set.</summary>
		public class FailingLibrary : MarshalByRefObject, ILibrary
		{
			/// <summary>
			/// The library that calls are passed on to; only GetAll and Count are forwarded, and
			/// every other member throws NotImplementedException.
			/// </summary>
			readonly ILibrary _library;
			/// <summary>
			/// Set from the test domain through the remoting proxy, so it takes effect on the next
			/// GetAll the index makes.
			/// </summary>
			public Exception Failure;
			public FailingLibrary(ILibrary library) { _library = library; }
			public IPlaylist GetAll() { if (Failure != null) throw Failure; return _library.GetAll(); }
			public int Count => _library.Count;
			public IPlaylist[] Playlists { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
			public string[] PlaylistNames => throw new NotImplementedException();
			public ITrack Add(string trackUrl) => throw new NotImplementedException();
			public IPlaylist GetByAlbum(string albumTitle) => throw new NotImplementedException();
			public IPlaylist GetByAttribute(string attributeName, string attributeValue) => throw new NotImplementedException();
			public IPlaylist GetByAuthor(string author) => throw new NotImplementedException();
			public IPlaylist GetByGenre(string genre) => throw new NotImplementedException();
			public IPlaylist PlaylistNamed(string name) => throw new NotImplementedException();
			public IPlaylist NewPlaylist(string name) => throw new NotImplementedException();
			public IPlaylist PlayerPalPlaylist(bool createIfMissing, bool empty) => throw new NotImplementedException();
			public void DeletePlaylist(string name) => throw new NotImplementedException();
			public string GetArtWorkUrl(string albumTitle) => throw new NotImplementedException();
			public void Remove(ITrack track, bool delete) => throw new NotImplementedException();
			public System.Collections.ArrayList GetAttributeStrings(string attributeName, string mediaType) => throw new NotImplementedException();
		}

		/// <summary>
		/// A new name per test-class instance, and xunit makes one instance per test, so each test
		/// gets its own folder, library and domain.
		/// </summary>
		readonly string folder = Path.Combine(Path.GetTempPath(), "index-" + Guid.NewGuid().ToString("N"));
		readonly PluginHost host;
		readonly ILibrary library;
		readonly List<ISearchIndex> started = new List<ISearchIndex>();

		public SearchIndexTests()
		{
			// Example: i = 5 gives album1/5.mp3, "Artist 1", "Album 1", track number (4 % 3) + 1 =
			// 2 and date 2020-01-05.
			Directory.CreateDirectory(folder);
			// 12 tracks on 4 albums, added in 2020.
			string[] lines = Enumerable.Range(1, 12).Select(i => string.Join("\t",
				Path.Combine(folder, "music", "album" + (i - 1) / 3, i + ".mp3"), "Song " + i, "Artist " + (i - 1) / 3,
				"Album " + (i - 1) / 3, "Rock", "2001", ((i - 1) % 3 + 1).ToString(), "200", "2020-01-" + i.ToString("00"))).ToArray();
			File.WriteAllLines(Path.Combine(folder, "library.txt"), lines);

			// The same base folder as the test domain, so PluginHost's assembly and
			// IndexSettings.xml resolve there.
			AppDomainSetup setup = new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory };
			AppDomain domain = AppDomain.CreateDomain("Plugins", null, setup);
			host = (PluginHost)domain.CreateInstanceAndUnwrap(typeof(PluginHost).Assembly.FullName, typeof(PluginHost).FullName);
			library = host.MakeLibrary(Path.Combine(folder, "library.txt"));
		}

		/// <summary>
		/// Stops each index started through Start, then removes the folder holding the library file
		/// and every index.
		/// </summary>
		public void Dispose()
		{
			foreach (ISearchIndex index in started)
			{
				((IPlugin)index).Stop();
			}
			Directory.Delete(folder, true);
		}

		/// <summary>
		/// Without an argument, the index uses the shared library made in the constructor.
		/// </summary>
		ISearchIndex Start(ILibrary from = null)
		{
			ISearchIndex index = host.Start(folder, from ?? library);
			started.Add(index);
			return index;
		}

		/// <summary>
		/// Waits up to 300 × 100 ms = 30 s while the status is Indexing; the assertion fails if the
		/// build is still running or the status ends other than Idle.
		/// </summary>
		static void WaitWhileIndexing(ISearchIndex index)
		{
			for (int i = 0; i < 300 && index.Status == IndexingStatus.Indexing; i++)
			{
				Thread.Sleep(100);
			}
			Assert.Equal(IndexingStatus.Idle, index.Status);
		}

		/// <summary>
		/// Ignores BuildFull's result; WaitWhileIndexing still asserts that the index ends Idle.
		/// </summary>
		static ISearchIndex Built(ISearchIndex index)
		{
			index.BuildFull();
			WaitWhileIndexing(index);
			return index;
		}

		/// <summary>The values of one field over the documents where another field has a value.</summary>
		static string[] Values(ISearchIndex index, string field, string whereField, string whereValue)
		{
			// Opens a new searcher on the index folder each time, so it sees what the latest build
			// wrote; it is closed in finally.
			IndexSearcher searcher = new IndexSearcher(index.IndexLocation.FullName);
			try
			{
				Hits hits = searcher.Search(new TermQuery(new Term(whereField, whereValue)));
				return Enumerable.Range(0, hits.Length()).Select(i => hits.Doc(i).Get(field)).ToArray();
			}
			finally
			{
				searcher.Close();
			}
		}

		[Fact]
		public void FullBuildIndexesEveryTrackAndAlbumInDemoMode()
		{
			ISearchIndex index = Start();
			DateTime before = DateTime.Now;
			Assert.True(index.BuildFull());
			// BuildFull returns while the build runs in the background, so the status is still
			// Indexing here.
			Assert.Equal(IndexingStatus.Indexing, index.Status);
			WaitWhileIndexing(index);

			Assert.Equal(12, index.Progress.TracksIndexedCount);
			Assert.Equal(12, index.Progress.TracksToIndexCount);
			Assert.True(index.LastBuilt >= before);
			Assert.StartsWith(Path.Combine(folder, "SearchIndex"), index.IndexLocation.FullName.Replace('\\', '/'));

			// Unlicensed: the 10th track's title and every 2nd album's fields are spoilt.
			string[] titles = Values(index, "titlekey", "type", "track");
			Assert.Equal(Enumerable.Range(1, 12).Select(i => i == 10 ? "z Pls Register z" : "Song " + i).OrderBy(t => t), titles.OrderBy(t => t));
			// Song 12 has i = 12, so its track number is (11 % 3) + 1 = 3, stored as "0003".
			Assert.Equal(new[] { "0003" }, Values(index, "tracknumber", "titlekey", "Song 12"));
			// Albums 0 to 3 come back in this order, with albums 1 and 3 spoilt.
			Assert.Equal(new[] { "Album 0", "z Pls Register z", "Album 2", "z Pls Register z" }, Values(index, "albumtitlekey", "type", "album"));
		}

		[Fact]
		public void IncrementalBuildAddsTracksAcquiredAfterTheLastBuild()
		{
			ISearchIndex index = Built(Start());
			// Build and acquisition times are kept to the second.
			Thread.Sleep(1000);
			library.Add(Path.Combine(folder, "music", "New One.mp3"));
			Assert.True(index.BuildIncremental());
			WaitWhileIndexing(index);

			// The new title gives one track document and one album document.
			Assert.Equal(new[] { "track", "album" }, Values(index, "type", "titlekey", "New One"));
			Assert.Equal(13, Values(index, "titlekey", "type", "track").Length);
			// The incremental build updates the existing index folder instead of adding a second
			// one.
			Assert.Single(Directory.GetDirectories(Path.Combine(folder, "SearchIndex")));
		}

		[Fact]
		public void IncrementalBuildAddsATrackAcquiredInTheSecondTheLastBuildStarted()
		{
			ISearchIndex index = Built(Start());
			ITrack track = library.Add(Path.Combine(folder, "music", "Same Second.mp3"));
			// Both times are kept to the second, so they can be equal.
			((LuceneSearchIndex)index).BuildStarted = DateTime.Parse(track.GetItemInfo("AcquisitionTime"));
			Assert.True(index.BuildIncremental());
			WaitWhileIndexing(index);

			Assert.Contains("track", Values(index, "type", "titlekey", "Same Second"));
		}

		[Fact]
		public void ABuildAskedForDuringABuildRunsAfterIt()
		{
			// The incremental build is asked for 300 ms into the full build, while it is still
			// running.
			ISearchIndex index = Start();
			index.BuildFull();
			Thread.Sleep(300);
			index.BuildIncremental();
			HashSet<DateTime> builds = new HashSet<DateTime>();
			// Samples LastBuilt every 100 ms for 6 s; two distinct times other than MinValue mean
			// the queued build ran on its own after the first.
			for (int i = 0; i < 60; i++, Thread.Sleep(100))
				builds.Add(index.LastBuilt);
			builds.Remove(DateTime.MinValue);
			Assert.Equal(2, builds.Count);
			Assert.Equal(IndexingStatus.Idle, index.Status);
		}

		[Fact]
		public void AFailedBuildKeepsTheCutoffAndTheNextBuildRuns()
		{
			FailingLibrary failing = new FailingLibrary(library);
			ISearchIndex index = Built(Start(failing));
			Thread.Sleep(1000);
			library.Add(Path.Combine(folder, "music", "New One.mp3"));
			// A COMException with HRESULT -1, then an IOException, each thrown from GetAll during
			// an incremental build.
			foreach (Exception failure in new Exception[] { new System.Runtime.InteropServices.COMException("Broken", -1), new IOException("Broken") })
			{
				failing.Failure = failure;
				index.BuildIncremental();
				WaitWhileIndexing(index);
			}
			failing.Failure = null;
			index.BuildIncremental();
			WaitWhileIndexing(index);
			// New One is found only if the failed builds left the cutoff before its acquisition
			// time.
			Assert.Equal(new[] { "track", "album" }, Values(index, "type", "titlekey", "New One"));
		}

		[Fact]
		public void DeleteIndexRemovesEveryIndexFolder()
		{
			ISearchIndex index = Built(Start());
			index.DeleteIndex();

			// DeleteIndex also clears the location and resets LastBuilt to MinValue.
			Assert.Null(index.IndexLocation);
			Assert.Equal(DateTime.MinValue, index.LastBuilt);
			Assert.Empty(Directory.GetDirectories(Path.Combine(folder, "SearchIndex")));
		}

		[Fact]
		public void AutoIncrementRebuildsWhenTheTrackCountChanges()
		{
			ISearchIndex index = Start();
			index.AutoIncrement = 1;
			library.Add(Path.Combine(folder, "music", "Late One.mp3"));
			// No build is asked for here: the loop waits up to 30 s for the index to appear and
			// finish after the track count changes.
			for (int i = 0; i < 300 && (index.IndexLocation == null || index.Status == IndexingStatus.Indexing); i++)
			{
				Thread.Sleep(100);
			}

			Assert.Equal(new[] { "track", "album" }, Values(index, "type", "titlekey", "Late One"));
		}

		[Fact]
		public void RestartFindsTheLatestBuiltIndex()
		{
			ISearchIndex first = Built(Start());
			((IPlugin)first).Stop();
			// Taken after the first index stops, so the second's LastBuilt must come from the disk
			// and not from a new build.
			DateTime restart = DateTime.Now;

			ISearchIndex second = Start();
			Assert.Equal(first.IndexLocation.FullName, second.IndexLocation.FullName);
			// The lower bound of MinValue plus one day rules out the default that a fresh index
			// would report.
			Assert.InRange(second.LastBuilt, DateTime.MinValue.AddDays(1), restart);
			Assert.Equal(12, Values(second, "titlekey", "type", "track").Length);
		}
	}
}
