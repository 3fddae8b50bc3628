/*
 * An immutable, serializable triple of document type, field name and value; SearchDefinition's
 * keyword constructor turns it into a query where both the type and the field must match exactly.
 */
using System;

namespace PlayerPalPlugin.Search
{
    [Serializable]
    public class KeywordSearch
    {
        private readonly string _value;
        public string Value
        {
            get { return _value; }
        }

        private readonly string _type;
        private readonly string _name;

        public string Name
        {
            get { return _name; }
        }

        public string Type
        {
            get { return _type; }
        }

        public KeywordSearch(string type, string name, string value)
        {
            _value = value;
            _type = type;
            _name = name;
        }
    }
}
