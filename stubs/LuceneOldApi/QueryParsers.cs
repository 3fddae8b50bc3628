// Stand-in, not Lucene.Net 1.9: the old static MultiFieldQueryParser.Parse, handed on to the
// Lucene.Net 4.8 classic query parser (extern alias L48) with the 1.9 behaviour.
extern alias L48;
using System.Linq;
using Lucene.Net.Analysis;
using Lucene.Net.Search;
using L48::Lucene.Net.Util;
using X = L48::Lucene.Net.QueryParsers.Classic;

namespace Lucene.Net.QueryParsers
{
    public class MultiFieldQueryParser
    {
        /// <summary>Parses the text once for each field and joins the results as optional clauses.</summary>
        public static Query Parse(string query, string[] fields, Analyzer analyzer)
        {
            // In 1.9 "/" is a plain term character; in 4.8 it starts a regular expression.
            string text = query.Replace("/", "\\/");
            string[] queries = Enumerable.Repeat(text, fields.Length).ToArray();
            // Version 3.0 keeps the 1.9 parsing, such as a phrase for a word that gives several tokens.
            return new BuiltQuery(X.MultiFieldQueryParser.Parse(LuceneVersion.LUCENE_30, queries, fields, analyzer.Inner));
        }
    }
}
