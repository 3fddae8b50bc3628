// Stand-in, not Lucene.Net 1.9: the old Lucene.Net.Search API that PlayerPal calls. Queries, sorts
// and terms are plain serializable data; each search builds the Lucene.Net 4.8 objects (extern
// alias L48) and runs them on a 4.8 searcher.
extern alias L48;
using System;
using System.Collections.Generic;
using Lucene.Net.Documents;
using Lucene.Net.Index;
using X = L48::Lucene.Net.Search;
using XIndex = L48::Lucene.Net.Index;
using FSDirectory = L48::Lucene.Net.Store.FSDirectory;

namespace Lucene.Net.Search
{
    [Serializable]
    public abstract class Query
    {
        internal abstract X.Query ToL48();

        public override string ToString()
        {
            return ToL48().ToString();
        }
    }

    /// <summary>A query already built in 4.8 form, such as one from the query parser.</summary>
    internal sealed class BuiltQuery : Query
    {
        /// <summary>
        /// BuiltQuery is not marked serializable and holds a 4.8 query, so a query from
        /// MultiFieldQueryParser cannot be serialized here, unlike a Lucene.Net 1.9 query.
        /// </summary>
        private readonly X.Query _query;

        internal BuiltQuery(X.Query query)
        {
            _query = query;
        }

        internal override X.Query ToL48()
        {
            return _query;
        }
    }

    [Serializable]
    public class TermQuery : Query
    {
        private readonly Term _term;

        public TermQuery(Term term)
        {
            _term = term;
        }

        internal override X.Query ToL48()
        {
            return new X.TermQuery(_term.ToL48());
        }
    }

    [Serializable]
    public class PrefixQuery : Query
    {
        private readonly Term _prefix;

        public PrefixQuery(Term prefix)
        {
            _prefix = prefix;
        }

        internal override X.Query ToL48()
        {
            return new X.PrefixQuery(_prefix.ToL48());
        }
    }

    [Serializable]
    public class BooleanQuery : Query
    {
        private readonly List<KeyValuePair<Query, X.Occur>> _clauses = new List<KeyValuePair<Query, X.Occur>>();

        /// <summary>required: the clause must match; prohibited: it must not; neither: it may.</summary>
        public void Add(Query query, bool required, bool prohibited)
        {
            X.Occur occur = prohibited ? X.Occur.MUST_NOT : required ? X.Occur.MUST : X.Occur.SHOULD;
            _clauses.Add(new KeyValuePair<Query, X.Occur>(query, occur));
        }

        internal override X.Query ToL48()
        {
            X.BooleanQuery query = new X.BooleanQuery();
            foreach (KeyValuePair<Query, X.Occur> clause in _clauses)
            {
                query.Add(clause.Key.ToL48(), clause.Value);
            }
            return query;
        }
    }

    public abstract class Filter
    {
        internal abstract X.Filter ToL48();
    }

    /// <summary>Restricts a search to the documents that match a query, without changing scores.</summary>
    public class QueryFilter : Filter
    {
        private readonly Query _query;

        public QueryFilter(Query query)
        {
            _query = query;
        }

        internal override X.Filter ToL48()
        {
            // A new filter is built at each search and nothing is cached, where the 1.9
            // QueryFilter keeps the matching documents of each reader for reuse.
            return new X.QueryWrapperFilter(_query.ToL48());
        }

        public override string ToString()
        {
            return "QueryFilter(" + _query + ")";
        }
    }

    [Serializable]
    public class SortField
    {
        public const int AUTO = 2;
        public const int STRING = 3;

        internal readonly string Field;
        internal readonly int Type;
        internal readonly bool Reverse;

        public SortField(string field, int type) : this(field, type, false)
        {
        }

        internal SortField(string field, int type, bool reverse)
        {
            Field = field;
            Type = type;
            Reverse = reverse;
        }

        /// <summary>AUTO takes the type from the field's first term: int, else float, else string.</summary>
        internal X.SortField ToL48(XIndex.IndexReader reader)
        {
            X.SortFieldType type = X.SortFieldType.STRING;
            if (Type == AUTO)
            {
                XIndex.Terms terms = XIndex.MultiFields.GetTerms(reader, Field);
                XIndex.TermsEnum first = terms == null ? null : terms.GetEnumerator();
                // A field without terms falls back to a text sort here, where 1.9 throws because
                // AUTO has no term to read the type from.
                if (first != null && first.MoveNext())
                {
                    string text = first.Term.Utf8ToString();
                    int i;
                    float f;
                    if (int.TryParse(text, out i))
                    {
                        type = X.SortFieldType.INT32;
                    }
                    else if (float.TryParse(text, out f))
                    {
                        type = X.SortFieldType.SINGLE;
                    }
                }
            }
            return new X.SortField(Field, type, Reverse);
        }
    }

    /// <summary>Sorts hits by a field; a null Sort means relevance order.</summary>
    [Serializable]
    public class Sort
    {
        private readonly SortField _field;

        public Sort(string field) : this(field, false)
        {
        }

        public Sort(string field, bool reverse) : this(new SortField(field, SortField.AUTO, reverse))
        {
        }

        public Sort(SortField field)
        {
            _field = field;
        }

        internal X.Sort ToL48(XIndex.IndexReader reader)
        {
            return new X.Sort(_field.ToL48(reader));
        }
    }

    /// <summary>Receives every matching document, with ids unique across the whole index.</summary>
    public abstract class HitCollector
    {
        public abstract void Collect(int doc, float score);
    }

    /// <summary>Hands each segment's hits on to a HitCollector with the segment's doc base added.</summary>
    internal sealed class HitCollectorAdapter : X.ICollector
    {
        private readonly HitCollector _collector;
        private X.Scorer _scorer;
        private int _docBase;

        internal HitCollectorAdapter(HitCollector collector)
        {
            _collector = collector;
        }

        public void SetScorer(X.Scorer scorer)
        {
            _scorer = scorer;
        }

        public void Collect(int doc)
        {
            _collector.Collect(_docBase + doc, _scorer.GetScore());
        }

        public void SetNextReader(XIndex.AtomicReaderContext context)
        {
            _docBase = context.DocBase;
        }

        public bool AcceptsDocsOutOfOrder
        {
            get { return false; }
        }
    }

    /// <summary>The ranked results of a search; documents are loaded when asked for.</summary>
    public sealed class Hits
    {
        private readonly IndexSearcher _searcher;
        private readonly X.ScoreDoc[] _hits;

        internal Hits(IndexSearcher searcher, X.ScoreDoc[] hits)
        {
            _searcher = searcher;
            _hits = hits;
        }

        public int Length()
        {
            return _hits.Length;
        }

        public Document Doc(int n)
        {
            // Each call reads the stored document again and gives a new Document, where 1.9 Hits
            // cache loaded documents and can return the same object.
            return _searcher.Doc(_hits[n].Doc);
        }
    }

    /// <summary>Searches the index in one folder, opening and owning its reader.</summary>
    public class IndexSearcher
    {
        private readonly L48::Lucene.Net.Store.Directory _directory;
        private readonly XIndex.DirectoryReader _reader;
        private readonly X.IndexSearcher _searcher;

        public IndexSearcher(string path)
        {
            _directory = FSDirectory.Open(path);
            _reader = XIndex.DirectoryReader.Open(_directory);
            _searcher = new X.IndexSearcher(_reader);
        }

        public void Close()
        {
            _reader.Dispose();
            _directory.Dispose();
        }

        public Document Doc(int n)
        {
            return Document.From(_searcher.Doc(n));
        }

        public int MaxDoc()
        {
            return _reader.MaxDoc;
        }

        public Lucene.Net.Index.IndexReader GetIndexReader()
        {
            // Each call gives a new wrapper, where the 1.9 searcher returns the one reader it
            // holds.
            return new Lucene.Net.Index.IndexReader(_reader);
        }

        public Hits Search(Query query)
        {
            return Search(query, null, null);
        }

        public Hits Search(Query query, Sort sort)
        {
            return Search(query, null, sort);
        }

        public Hits Search(Query query, Filter filter, Sort sort)
        {
            // All hits at once: n must be at least 1.
            int n = Math.Max(1, _reader.MaxDoc);
            X.Filter xFilter = filter == null ? null : filter.ToL48();
            X.TopDocs top = sort == null
                ? _searcher.Search(query.ToL48(), xFilter, n)
                : _searcher.Search(query.ToL48(), xFilter, n, sort.ToL48(_reader));
            return new Hits(this, top.ScoreDocs);
        }

        public void Search(Query query, HitCollector collector)
        {
            _searcher.Search(query.ToL48(), new HitCollectorAdapter(collector));
        }
    }
}
