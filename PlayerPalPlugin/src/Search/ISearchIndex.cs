using System;
using PlayerPalPlugin;

namespace PlayerPalPlugin.Search
{
	/// <summary>
	/// Contract for the remote search index; IndexSearcherSingleton opens a new reader only when
	/// LastBuilt increases.
	/// </summary>
	public interface ISearchIndex
	{
		/// <summary>
		/// The percentage of tracks in the library to autoincrement the index by when using Build() to create the serach index
		/// 7.1 is the default
		/// </summary>
		double AutoIncrement
		{
			get;
			set;
		}

		/// <summary>
		/// Must increase after every build; readers compare it to decide whether to reopen.
		/// </summary>
		DateTime LastBuilt
		{
			get;
		}

		IndexingStatus Status
		{
			get;
		}

		IIndexingProgress Progress
		{
			get;
		}

		IndexSettings Settings
		{
			get;
			set;
		}

		/// <summary>
		/// All configured libraries
		/// The search index will default to using all locally created Libraries (called builtin ones).  Custom implementations
		/// provided by other providers must have their DLLs placed in the provider directory.  The DLL will then be
		/// discovered and the library type won't match with any Bultin type in the search index and PlayerPal will
		/// attempt an instantiation on the discovered type.
		/// </summary>
		ILibrary[] Libraries
		{
			get;
			set;
		}

		/// <summary>
		/// extends protected BuildTrackIndex - runs on its own thread
		/// </summary>
		bool BuildFull();

		/// <summary>
		/// adds a single batch of tracks to an existing index
		/// </summary>
		bool BuildIncremental();

		/// <summary>
		/// After deletion IndexSearcherSingleton keeps using whatever searcher it already has open.
		/// </summary>
		void DeleteIndex();

		/// <summary>
		/// Readers open the index at this path directly, so it must be reachable from the caller's
		/// machine.
		/// </summary>
		System.IO.DirectoryInfo IndexLocation{get;}
	}

	/// <summary>
	/// Overview of indexers status on its last workload
	/// </summary>
	public enum IndexingStatus
	{
		Idle,
		Indexing,
		// Names that the plugin, the tray menu and the site read for the same two states.
		Unknown = Idle,
		NotBuilding = Idle,
		StandBy = Idle,
		Finished = Idle,
		NotCompleted = Idle,
		Full = Indexing
	}
}

namespace PlayerPalPlugin
{
	public interface IIndexingProgress
	{
		/// <summary>
		/// Together with TracksToIndexCount this gives build progress, for example 50 of 200 is 25
		/// percent.
		/// </summary>
		int TracksIndexedCount{get;}
		int TracksToIndexCount{get;}
	}
}

namespace PlayerPalPlugin.Search
{
	public enum SearchTextOrigin
	{
		/// <summary>
		/// Records whether the search text was typed by a user or produced by the system.
		/// </summary>
		User = 0,
		System = 1,
	}
}
