using System;
using System.Data;
using System.Collections;

using Lucene.Net.Search;
using Lucene.Net.Index;
using Lucene.Net.Documents;

namespace PlayerPalPlugin.Search
{
    /// <summary>
    /// Performs hit collection for each found document containing a field name and value that is unique to all others found.
    /// </summary>
    public class UniqueDocumentValueHitCollector : HitCollector
    {
        /// <summary>
        /// Keeps only the unique values found so far for a single field, each with a hit count and
        /// optional extra field values.
        /// </summary>
        private Hashtable values = new Hashtable();
        private readonly string _fieldName;
        private DataTable _uniqueValues = new DataTable("uniqueValues");
        private readonly string[] _additionalData;
        private readonly IndexSearcher _searcher;

        public bool _IsModded = false;
        public int _ModBy;


        // no search data
        public UniqueDocumentValueHitCollector(IndexSearcher searcher, string fieldName) : this (searcher, fieldName, null, 0)
        {

            //nothing to do
        }
        // with modded results
        public UniqueDocumentValueHitCollector(IndexSearcher searcher, string fieldName, int modBy) : this(searcher, fieldName, null, modBy)
        {

            //nothing to do
        }

        /// <summary>
        /// Contructor that takes the names of additional document fields whose values are returned
        /// alongside each unique result.
        /// </summary>
        /// <param name="searcher"></param>
        /// <param name="fieldName"></param>
        /// <param name="additionalData"></param>
        /// <param name="modBy"></param>
        public UniqueDocumentValueHitCollector(IndexSearcher searcher, string fieldName, string[] additionalData, int modBy) 
        {
            // A zero or negative modBy leaves modding off.
            if (modBy > 0)
            {
                _IsModded = true;
                _ModBy = modBy;
            }
            _fieldName = fieldName;
            _additionalData = additionalData;
                        _searcher = searcher;

            // add columns for data that allows us to locate the original document that
            // returned this unqiue result.  Can use the Fields collection then to get more info
            // about the current docuemnt we are processing

            _uniqueValues.Columns.Add(new DataColumn("value", typeof(string)));
            // Column 0 is the value and column 1 the count; the extra data columns start at index
            // 2, which Collect relies on.
            _uniqueValues.Columns.Add(new DataColumn("count", typeof(int)));
            if (additionalData != null)
            {
                foreach (string column in additionalData)
                {
                    _uniqueValues.Columns.Add(new DataColumn(column, typeof(string)));
                }
            }
            // Keying on the value column lets Rows.Find look up repeats; adding a duplicate key
            // directly would throw.
            _uniqueValues.PrimaryKey = new DataColumn[] { _uniqueValues.Columns[0] };
   
        }

        public override void Collect(int docId, float score)
        {
            // Loads the stored document for every hit, so cost grows with the number of matches.
            Lucene.Net.Documents.Document d = _searcher.Doc(docId);

            string fieldValue = d.Get(_fieldName);

            if (fieldValue != null && fieldValue.Length >= 1)
            {
                        // Only the first document seen for a value supplies the extra columns;
                        // later duplicates just raise the count.
                        DataRow row = _uniqueValues.Rows.Find(fieldValue);

                        if (row == null)
                        {
                            row = _uniqueValues.NewRow();
                            row[0] = fieldValue;
                            row[1] = 1;
                            if (_additionalData != null)
                            {
                                int i = 2;
                                foreach (string additionalDataFieldName in _additionalData)
                                {
                                    string additionalValue = d.Get(additionalDataFieldName);
                                    // Missing or empty extra fields are stored as empty strings
                                    // rather than DBNull.
                                    row[i] = (additionalValue != null && additionalValue.Length > 0 ? additionalValue : "");
                                    i++;
                                }
                            }
                            _uniqueValues.Rows.Add(row);
                        }
                        else
                        {
                            // For example, three hits with the value "Rock" leave one row with
                            // count 3.
                            row[1] = 1 + (int)row[1];
                        }
                    }
                    else
            {

                // An empty value is skipped silently, but a missing field throws and lists the
                // document's actual field names.
                if (fieldValue == null)
                {
                    // name not found in index document ERROR
                    string fields = "";
                    foreach (Field f in d.Fields())
                    {
                        fields = fields + f.Name() + "\n";
                    }
                    throw new ArgumentException("Field name \"" + _fieldName + "\" not found in the search index document.  The fields found are as follows: \n" + fields);
                }
        
   

            }
        }
        public DataTable UniqueValues
        {
            get
            {
                return _uniqueValues;
            }
        }
    }
}
