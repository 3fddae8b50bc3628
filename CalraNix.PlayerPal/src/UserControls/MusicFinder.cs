/*
 * Returns every indexed track sorted by TitleKey, or every album sorted by AlbumArtistKey. Each
 * method passes the document type to IndexSearcherSingleton.Search together with a sort on the key
 * field.
 */
using System.Xml.XPath;
using PlayerPalPlugin.RemoteAccess;
using PlayerPalPlugin;
using Lucene.Net.Search;
using System.Web.UI.WebControls;
using Lucene.Net.Index;

namespace CalraNix.PlayerPal.UserControls
{
    public class MusicFinder
    {
        public static Lucene.Net.Search.Hits GetAllTracks()
        {
            Hits h;

            // SortField.STRING compares the stored key values as strings, so the order is
            // lexicographic.
            Sort sort = new Sort(new SortField("TitleKey", SortField.STRING));
            h = IndexSearcherSingleton.Search("track",
                new string[] { "type" }, null, sort);
            return h;
        }

        public static Lucene.Net.Search.Hits GetAllAlbums()
        {
            Hits h;

            Sort sort = new Sort(new SortField("AlbumArtistKey", SortField.STRING));
            h = IndexSearcherSingleton.Search("album",
                new string[] { "type" }, null, sort);
            return h;
        }
    }
}
