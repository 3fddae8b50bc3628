// Stand-in, not Lucene.Net 1.9: the old analyzer classes that PlayerPal calls, handed on to
// Lucene.Net 4.8 (extern alias L48) with the settings that give the 1.9 tokens.
extern alias L48;
using L48::Lucene.Net.Util;

namespace Lucene.Net.Analysis
{
    public abstract class Analyzer
    {
        internal L48::Lucene.Net.Analysis.Analyzer Inner;
    }
}

namespace Lucene.Net.Analysis.Standard
{
    /// <summary>The 1.9 grammar with lower-casing and the English stop words.</summary>
    public class StandardAnalyzer : Analyzer
    {
        public StandardAnalyzer()
        {
            // Before 3.1 the 4.8 StandardAnalyzer uses the classic grammar of 1.9.
            Inner = new L48::Lucene.Net.Analysis.Standard.StandardAnalyzer(LuceneVersion.LUCENE_30);
        }
    }
}
