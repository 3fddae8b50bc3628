/*
 * Queues or plays tracks found in the search index. AddResults requires a document to match both a
 * type and an exact field value, collects each hit's source URL, and appends the list to the
 * player's current playlist. PlayResults stops playback, installs the emptied PlayerPal playlist,
 * fills it through AddResults and then starts playing. Fetching and emptying that playlist is
 * serialized on a static lock.
 */
using PlayerPalPlugin.RemoteAccess;
using PlayerPalPlugin;
using Lucene.Net.Search;
using Lucene.Net.Index;

namespace CalraNix.PlayerPal.Skinning
{
    public class PlayerPalPlaylistManager
    {
        public PlayerPalPlaylistManager()
        {
        }

        public static void AddResults(string type, string searchField, string findInField, 
            Sort sort, CommandContext context)
        {
            BooleanQuery q = new BooleanQuery();
            
            TermQuery tq = new TermQuery(new Term("type", type));

            // With required true and prohibited false, this clause is mandatory. Together with the
            // next one, a document must match the type and the field value.
            q.Add(tq, true, /*prohibited*/false);

            // TermQuery matches the indexed term exactly with no analysis, so findInField must
            // equal the stored token character for character.
            tq = new TermQuery(new Term(searchField, findInField));

            q.Add(tq, true, /*prohibited*/false);

            Hits hits = null;

            // Without a sort, hits come back in relevance order.
            if (sort != null)
            {
                hits = context.SearchIndex.Search(q, sort);
            }
            else
            {
                hits = context.SearchIndex.Search(q);
            }

            string[] files = new string[hits.Length()];

            for (int i = 0; i < hits.Length(); i++)
            {
                // Every hit must carry a "sourceurl" field. The file array keeps the hit order, so
                // the playlist receives tracks in sort order.
                string str = hits.Doc(i).GetField("sourceurl").StringValue();
                files[i] = str;
            }

            // When nothing matches, the playlist is left untouched.
            if (files.Length > 0)
            {
                context.Player.CurrentPlaylist.AddTracks(files);
            }
        }

        

        public static void PlayResults(string type, string searchField, string findInField,
			Sort sort, CommandContext context)
        {
			// The steps run in order: stop, swap in the emptied playlist, fill it, then play. Play
			// is called only after the tracks have been added.
			context.Player.Controls.Stop();

			IPlaylist pp = EmptyPlayerPalPlaylist(context.Library);

			context.Player.CurrentPlaylist = pp;

				AddResults(type, searchField, findInField, sort, context);

			context.Player.Controls.Play();
        }

        /// <summary>
        /// A single static object serves as the lock for every caller in the process.
        /// </summary>
        private static string _LockPlaylist = "lockme";

        private static IPlaylist EmptyPlayerPalPlaylist(ILibrary library)
        {
            IPlaylist pp;

            lock (_LockPlaylist)
            {
                pp = library.PlayerPalPlaylist(
                    /*create it if it doesn't exist*/true,
                    /*empty it first*/true);
            }

            return pp;
        }

       
    }
}
