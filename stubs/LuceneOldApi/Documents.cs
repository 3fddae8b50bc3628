// Stand-in, not Lucene.Net 1.9: the old Lucene.Net.Documents API that PlayerPal calls, kept as
// plain data and handed on to Lucene.Net 4.8 (extern alias L48) when a document is written or read.
extern alias L48;
using System.Collections;
using X = L48::Lucene.Net.Documents;

namespace Lucene.Net.Documents
{
    /// <summary>A named value; Keyword fields are stored and indexed whole, Text fields are tokenized.</summary>
    public sealed class Field
    {
        // Stored, indexed, not tokenized, with norms so that a boost can be set.
        private static readonly X.FieldType KeywordType = new X.FieldType { IsStored = true, IsIndexed = true, IsTokenized = false };

        internal readonly X.Field Inner;

        internal Field(X.Field inner)
        {
            Inner = inner;
        }

        public static Field Keyword(string name, string value)
        {
            return new Field(new X.Field(name, value, KeywordType));
        }

        public static Field Text(string name, string value)
        {
            return new Field(new X.TextField(name, value, X.Field.Store.YES));
        }

        public void SetBoost(float boost)
        {
            Inner.Boost = boost;
        }

        public string Name()
        {
            return Inner.Name;
        }

        public string StringValue()
        {
            return Inner.GetStringValue();
        }
    }

    /// <summary>An ordered list of fields; the same object may be changed and added again.</summary>
    public sealed class Document
    {
        public IList fields = new ArrayList();

        public void Add(Field field)
        {
            fields.Add(field);
        }

        /// <summary>Removes the first field with this name.</summary>
        public void RemoveField(string name)
        {
            Field field = GetField(name);
            if (field != null)
            {
                fields.Remove(field);
            }
        }

        /// <summary>The first field with this name, or null.</summary>
        public Field GetField(string name)
        {
            foreach (Field field in fields)
            {
                if (field.Name() == name)
                {
                    return field;
                }
            }
            return null;
        }

        public string Get(string name)
        {
            Field field = GetField(name);
            return field == null ? null : field.StringValue();
        }

        public IEnumerable Fields()
        {
            return fields;
        }

        internal X.Document ToL48()
        {
            X.Document doc = new X.Document();
            foreach (Field field in fields)
            {
                doc.Add(field.Inner);
            }
            return doc;
        }

        internal static Document From(X.Document stored)
        {
            Document doc = new Document();
            foreach (X.Field field in stored.Fields)
            {
                doc.Add(new Field(field));
            }
            return doc;
        }
    }
}
