using System;
using System.Diagnostics;

using PlayerPalPlugin;
using PlayerPalPlugin.Search;

using Lucene.Net;
using Lucene.Net.Index;
using Lucene.Net.Search;
using Lucene.Net.Analysis;
using Lucene.Net.Analysis.Standard;
using Lucene.Net.QueryParsers;

namespace PlayerPalPlugin.RemoteAccess
{
    /// <summary>
    /// This singleton exposes a strong named assembly so remoting is not made difficult
    /// I cant just expose the IndexSearcher because I want to have an active reference to the index
    /// so I can keep my refresh the remote IndexSearcher if writes happen.
    /// If you wanted to provide remoting and not keep an active reference to the index 
    /// then you would not have a problem at all
    /// </summary>
    public sealed class IndexSearcherSingleton
    {
        /// <summary>
        /// Starts at the minimum so the first read of Instance always opens a searcher once the
        /// index reports any build time.
        /// </summary>
        private static DateTime _lastBuildDateUsed = DateTime.MinValue;

        private static IndexSearcher searcher = null;

        public static IndexSearcher Instance
        {
            get
            {
                // only refresh the singleton if the index has new data,
                // so we do not refresh the index with each write
                if (RemoteSearchIndex.Instance.LastBuilt > _lastBuildDateUsed)
                {
                    // The lock is taken on the remote index proxy; only this process's own readers
                    // are serialized by it, not the indexing process.
                    lock (RemoteSearchIndex.Instance)
                    {
                        if (searcher != null)
                        {
                            // The old searcher is closed before being replaced, so any Hits
                            // obtained from it earlier may fail once a newer build is picked up.
                            searcher.Close();
                        }
                        searcher = new IndexSearcher(RemoteSearchIndex.Instance.IndexLocation.FullName);
                        // Recording the build time only after the searcher opened means a failed
                        // open is retried on the next read.
                        _lastBuildDateUsed = RemoteSearchIndex.Instance.LastBuilt;
                    }
                }
                if (searcher == null)
                {
                    // Reached when the index has never been built, since LastBuilt then never
                    // exceeds the minimum date and no searcher is opened.
                    throw new NullReferenceException("The search index does not exist.  You must build the index once before using it.  It may still be building for the first time, in which case you just need to wait...");
                }
                return searcher;
            }
        }

        public static string[] DocumentFields
        {
            get
            {
                // Field names are taken from the first document only, so fields present only on
                // later documents are not listed.
                Lucene.Net.Documents.Document doc = Instance.Doc(0);
                string[] fieldNames = new string[doc.fields.Count];
                foreach (Lucene.Net.Documents.Field f in doc.fields)
                {
                    // IndexOf places each name at the position of its field object in the
                    // document's field list.
                    fieldNames[doc.fields.IndexOf(f)] = f.Name();
                }
                return fieldNames;
            }

        }

        public static Hits Search(string searchText, string[] fieldNames, Term resultsFilter, Sort sort)
        {
            // A new StandardAnalyzer is used per call; the parsed text is spread across every
            // listed field.
            Query query = MultiFieldQueryParser.Parse(searchText, fieldNames, new StandardAnalyzer());
            Hits hits = null;
            //A filter can come in the form of a QueryFilter - thats got us down another route.
            //The filter is effectivley a query - so wouldnt it make sense to filter the query 
            //just before the search?  
            //Well we cant do that so use a Query Filter (which is derived from a regular filter)

            // lock only on write events...not worried about putting null as the value into the searcher
            // since that can only happen once for first time initialization...we just wont
            // so no lock is needed

            if (resultsFilter != null)
            {
                //Get the field to filter on
                QueryFilter typeFilterQuery = new QueryFilter(new TermQuery(resultsFilter));
                // The filter restricts hits to documents holding exactly the given term, without
                // affecting scoring.
                hits = Instance.Search(query, typeFilterQuery, sort);
                Trace.WriteLine(DateTime.Now + " " + query.ToString() + " with filter " + typeFilterQuery.ToString() + " returned " + hits.Length() + " results.");
            }
            else
            {
                hits = Instance.Search(query, sort);
                Trace.WriteLine(DateTime.Now + " " + query.ToString() + " returned " + hits.Length() + " results.");
            }

            return hits;

        }

    }
}
