using System;
using System.Collections;
using Lucene.Net.Search;
using Lucene.Net.Documents;
using Lucene.Net.Analysis.Standard;
using Lucene.Net.QueryParsers;

namespace LuceneUtils {
    /// <summary>
    /// A simple implementation of the Lucene IndexSearcher class.  Provides the ability to search for a term
    /// across all fields, or to search for a term on a particular field.  Search results can be optinally sorted
    /// on a single field.
    /// </summary>
    public class EasyIndexSearcher : IndexSearcher {
        /// <summary>
        /// Null until first read of Fields; then it holds the field list, either built from
        /// document 0 or assigned through the setter.
        /// </summary>
        private string[] _Fields = null;


        public EasyIndexSearcher(string indexPath)
            : base(indexPath) {
        }

        /// <summary>
        /// Searches all fields of the search index.
        /// </summary>
        /// <param name="searchTerm">Search terms</param>
        /// <param name="Options">Sort options (Optional: if null or the field name is zero length, results will not be sorted.)</param>
        public Hits SearchAllFields(string searchTerm, HitSortOptions Options) {
            // Uses the Fields property, so the first call reads document 0 of the index to find
            // the field names.
            return Search(searchTerm, Fields, Options);
        }


        public Hits SearchAllFields(string searchTerm) {
            return SearchAllFields(searchTerm, null);
        }

        public Hits SearchSingleField(string searchTerm, string fieldName) {
            return SearchSingleField(searchTerm, fieldName, null);
        }

        public Hits SearchSingleField(string searchTerm, string fieldName, HitSortOptions Options) {
            // A one-element array lets the single-field case reuse the multi-field parser path.
            string[] tempFields = new string[1] { fieldName };
            return Search(searchTerm, tempFields, Options);
        }

        public Hits Search(string searchTerm, string[] fieldsToSearch, HitSortOptions Options) {
            // The query text goes straight to the parser, so unescaped operator characters in user
            // input are read as query syntax.
            Query query = MultiFieldQueryParser.Parse(searchTerm, fieldsToSearch, new StandardAnalyzer());
            Hits hits = null;

            // Sorting applies only when options exist and name a field; null options, a null field
            // name and an empty name all give default relevance order.
            if ((Options != null) && (Options.FieldName != null) && (Options.FieldName.Length > 0)) {
                // Build sort options
                Sort sortOptions = new Sort(Options.FieldName, Options.ReverseSort);

                hits = Search(query, sortOptions);
            }
            else {
                hits = Search(query);
            }

            return hits;
        }


        public string[] Fields {
            get {
                if (_Fields == null) {
                    // MaxDoc() counts document slots, so an empty index returns zero.
                    if (MaxDoc() <= 0) {
                        throw new Exception("The search index contains no documents and as a result no fields.");
                    }
                    // Field names come only from the first document; fields present only in later
                    // documents are not searched.
                    Document firstDoc = Doc(0);
                    // The array is sized from the document's field collection, and the loop below
                    // fills one slot per field in the same collection.
                    string[] myFields = new string[firstDoc.fields.Count];

                    IEnumerable fields = firstDoc.Fields();
                    int counter = 0;
                    foreach (Field field in fields) {
                        myFields[counter] = field.Name();
                        counter++;
                    }
                    _Fields = myFields;
                }
                return _Fields;
            }
            set {
                // Assigning a list skips the lookup in document 0; assigning null makes the next
                // read build it again.
                _Fields = value;
            }
        }
    }
}
