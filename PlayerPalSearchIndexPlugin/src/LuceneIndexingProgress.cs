/*
 * Holds an immutable snapshot of indexing progress, the tracks indexed so far and the total to
 * index; the indexer replaces the whole object rather than updating it.
 */
using System;
using PlayerPalPlugin;

namespace PlayerPalSearchIndexPlugin
{
	[Serializable]
	public class LuceneIndexingProgress : MarshalByRefObject, IIndexingProgress
	{
		private readonly int _tracksToIndex;
		private readonly int _tracksIndexedCount;

		public int TracksToIndexCount
		{
			get { return _tracksToIndex; }
		}

		public int TracksIndexedCount
		{
			get { return _tracksIndexedCount; }
		}

		public LuceneIndexingProgress(int tracksIndexedCount, int tracksToIndex)
		{
			_tracksToIndex = tracksToIndex;
			_tracksIndexedCount = tracksIndexedCount;
		}
	}
}
