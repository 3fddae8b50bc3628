/*
 * Returns every indexed track or every album from the shared Lucene searcher by matching the type
 * field against "track" or "album". Results are sorted as strings by TitleKey or AlbumArtistKey
 * respectively.
 */
using PlayerPalPlugin.RemoteAccess;
using PlayerPalPlugin;
using Lucene.Net.Analysis;
using Lucene.Net.Documents;
using Lucene.Net.Index;
using Lucene.Net.Search;
using Lucene.Net.QueryParsers;
using Lucene.Net.Util;


namespace CalraNix.PlayerPal.UserControls
{
 public class MusicFinder
  {
   public static Hits GetAllTracks()
   {
    Hits hits;
    Sort trackSort = new Sort(
           new SortField("TitleKey", SortField.STRING));
    string queryString    = "track";
    string[] searchFields = { "type" };
    hits = IndexSearcherSingleton.Search(queryString, searchFields, null, trackSort);
    return hits;
   }

   public static Hits GetAllAlbums()
   {
    Hits hits;
    Sort albumSort = new Sort(
           new SortField("AlbumArtistKey", SortField.STRING));
    string queryString = "album";
    string[] searchFields = { "type" };
    hits = IndexSearcherSingleton.Search(queryString, searchFields, null, albumSort);
    return hits;
   }
  }
}
