/*
 * Carries a field name and reverse flag that Search turns into a Lucene Sort; a null or empty
 * FieldName leaves results unsorted.
 */
namespace LuceneUtils {
    public class HitSortOptions {
        private bool _ReverseSort = false;
        private string _FieldName = "";


        /// <summary>
        /// A null fieldName is kept as given, not replaced by the empty default.
        /// </summary>
        public HitSortOptions(string fieldName, bool reverseSort) {
            ReverseSort = reverseSort;
            FieldName = fieldName;
        }

        public bool ReverseSort {
            get { return _ReverseSort; }
            set { _ReverseSort = value; }
        }

        public string FieldName {
            get { return _FieldName; }
            set { _FieldName = value; }
        }
    }
}
