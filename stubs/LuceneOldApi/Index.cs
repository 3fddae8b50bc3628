// Stand-in, not Lucene.Net 1.9: the old Lucene.Net.Index API that PlayerPal calls, handed on to
// Lucene.Net 4.8 (extern alias L48).
extern alias L48;
using System;
using Lucene.Net.Analysis;
using Lucene.Net.Documents;
using L48::Lucene.Net.Util;
using X = L48::Lucene.Net.Index;
using FSDirectory = L48::Lucene.Net.Store.FSDirectory;

namespace Lucene.Net.Index
{
    /// <summary>A field name and an exact, unanalysed value. Plain data, so queries can be serialized.</summary>
    [Serializable]
    public sealed class Term
    {
        private readonly string _field;
        private readonly string _text;

        public Term(string field, string text)
        {
            _field = field;
            _text = text;
        }

        internal X.Term ToL48()
        {
            return new X.Term(_field, _text);
        }
    }

    /// <summary>Writes the index in one folder; create wipes the folder and leaves an empty index at once.</summary>
    public class IndexWriter
    {
        private readonly L48::Lucene.Net.Store.Directory _directory;
        private readonly X.IndexWriter _writer;

        public IndexWriter(string path, Analyzer analyzer, bool create)
        {
            _directory = FSDirectory.Open(path);
            X.IndexWriterConfig config = new X.IndexWriterConfig(LuceneVersion.LUCENE_48, analyzer.Inner);
            config.OpenMode = create ? X.OpenMode.CREATE : X.OpenMode.APPEND;
            _writer = new X.IndexWriter(_directory, config);
            if (create)
            {
                _writer.Commit();
            }
        }

        public void AddDocument(Document doc)
        {
            _writer.AddDocument(doc.ToL48());
        }

        /// <summary>Merges the index into one segment and makes it visible to readers.</summary>
        public void Optimize()
        {
            _writer.ForceMerge(1);
            _writer.Commit();
        }

        public void Close()
        {
            _writer.Dispose();
            _directory.Dispose();
        }
    }

    public sealed class IndexReader
    {
        private readonly X.IndexReader _reader;

        internal IndexReader(X.IndexReader reader)
        {
            _reader = reader;
        }

        public int NumDocs()
        {
            return _reader.NumDocs;
        }
    }
}
