/*
 * Carries everything one search needs, serializably: a Lucene query or raw text with flags for how
 * to rewrite that text, the document type to look for, an optional sort and a per-instance GUID.
 * The query is built in one of three ways: a query passed in directly, a keyword search converted
 * into two required term clauses, or raw text that ProcessedSearchText rewrites through
 * QueryConstructor according to the flags. The Is*Search properties classify the search from
 * DocTypeToFind alone.
 */
using System;

using Lucene.Net.Index;
using Lucene.Net.Search;
using LuceneUtils;

namespace PlayerPalPlugin.Search
{
    [Serializable()]
    public class SearchDefinition
    {
        private Query _query;
        private SearchTextOrigin _origin;
        private readonly KeywordSearch _keywordSearch;

        private string _uniqueId;

        public static string SearchCommandPrefix
        {
            get { return "find:"; }
        }

        /// <summary>
        /// The check lower-cases the command before comparing with the "find:" prefix, so
        /// "FIND:abba" counts; a null command throws.
        /// </summary>
        public static bool IsSearchCommand(string command)
        {
            return command.ToLower().StartsWith(SearchCommandPrefix);
        }

        public Lucene.Net.Search.Query Query
        {
            get { return _query; }

            set { _query = value; }
        }

        private Sort _Sort = null;
        private bool asteriskQuery = false;
        private bool pharseSearch = false;
        private bool escapeSpecialChars = true;
        private bool andQuery = false;
        private string _RawSearchText = "";
        private string[] _FieldsToSearch = null;
        /// <summary>
        /// Starts as "" rather than null, so the Is*Search properties return false instead of
        /// throwing until a type is set.
        /// </summary>
        public string _DocTypeToFind = "";

        public SearchDefinition()
        {
             // Every other constructor chains here, so each instance, including one built from a
             // query or keyword, gets a fresh GUID unless UniqueId is later overwritten.
             _uniqueId = Guid.NewGuid().ToString();
        
        }
        /// <summary>
        /// Sort stays null with this overload.
        /// </summary>
        public SearchDefinition(Query query, string typeToFind) : this()
        {
            _query = query;
            _DocTypeToFind = typeToFind;
                    
        }

        public SearchDefinition(Query query, string typeToFind, Sort sort) : this()
        {
            _query = query;
            _DocTypeToFind = typeToFind;
            _Sort = sort;
        }
        public KeywordSearch KeywordSearch
        {
            get { return _keywordSearch; }
        }

        public Sort Sort
        {
            get { return _Sort; }
        }

        public SearchDefinition(KeywordSearch keywordSearch) : this()
        {
            BooleanQuery bq = new BooleanQuery();

            // build a query that asks for the right type and keyword field

            TermQuery tq = new TermQuery(new Term("type", keywordSearch.Type));
            // In this Lucene.Net API the flags are (required, prohibited), so true, false makes
            // the clause mandatory. Both clauses must match, for example +type:album +artist:abba,
            // and neither term is analysed, so values must equal the indexed tokens exactly.
            bq.Add(tq, true, false);

            tq = new TermQuery(new Term(keywordSearch.Name, keywordSearch.Value));
            bq.Add(tq, true, false);

            _query = bq;
            _DocTypeToFind = keywordSearch.Type;
            // Only this constructor sets _keywordSearch; instances built any other way report null
            // from KeywordSearch.
            _keywordSearch = keywordSearch;

        }

        public bool AsteriskQuery
        {
            get { return asteriskQuery; }
            set { asteriskQuery = value; }
        }
        public bool PhraseSearch
        {
            get { return pharseSearch; }
            set { pharseSearch = value; }
        }

        public bool EscapeSpecialChars
        {
            get { return escapeSpecialChars; }
            set { escapeSpecialChars = value; }
        }

        public bool AndQuery
        {
            get { return andQuery; }
            set { andQuery = value; }
        }

        public string RawSearchText
        {
            get { return _RawSearchText; }
            set { _RawSearchText = value; }
        }

        public SearchTextOrigin Origin
        {
            get { return _origin; }
            set { _origin = value; }
        }

        public string[] FieldsToSearch
        {
            get { return _FieldsToSearch; }
            set { _FieldsToSearch = value; }
        }

        public string DocTypeToFind
        {
            get { return _DocTypeToFind; }
            set { _DocTypeToFind = value; }
        }

        public string UniqueId
        {
            get { return _uniqueId; }
            set { _uniqueId = value; }
        }

        public bool IsAlbumSearch
        {
            get
            {
                // The test is a case-insensitive substring match, so the four Is*Search properties
                // are not exclusive: a type of "albumtrack" makes both IsAlbumSearch and
                // IsTrackSearch true. A null DocTypeToFind, set through the setter, throws.
                if (this.DocTypeToFind.ToLower().IndexOf("album") > -1)
                {
                    return true;
                }
                return false;
            }
        }

        public bool IsTrackSearch
        {
            get
            {
                if (this.DocTypeToFind.ToLower().IndexOf("track") > -1)
                {
                    return true;
                }
                return false;
            }
        }

        public bool IsArtistSearch
        {
            get
            {
                if (this.DocTypeToFind.ToLower().IndexOf("artist") > -1)
                {
                    return true;
                }
                return false;
            }
        }

        public bool IsAllSearch
        {
            get
            {
                if (this.DocTypeToFind.ToLower().IndexOf("all") > -1)
                {
                    return true;
                }
                return false;
            }
        }


        public String ProcessedSearchText
        {
            get
            {
                // With the defaults (escaping on, other flags off), the result is just the escaped
                // raw text.
                string value = RawSearchText;

                // Escaping runs before the other steps, so it applies only to the caller's raw
                // text and not to anything the later rewrites add. The rewrites then chain in a
                // fixed order: phrase, then all-terms, then asterisk, each working on the previous
                // output.
                if (EscapeSpecialChars)
                {
                    value = QueryConstructor.EscapeSearchOperators(value);
                }

                // get the search terms depending on the search type
                if (PhraseSearch)
                {
                    value = QueryConstructor.ToPhraseQuery(value);
                }
                if (AndQuery)
                {
                    value = QueryConstructor.ToAllQuery(value);
                }
                if (AsteriskQuery)
                {
                    value = QueryConstructor.ToAsteriskQuery(value);
                }
                return value;
            }
        }
    }
}
