/*
 * Loads an index configuration XML file once and answers questions about it with XPath queries
 * against the loaded document. The queries cover which fields are keyword or text fields, each
 * field's index name and unique sub-index attribute, the library attribute mapped to an index
 * field, and the default document type.
 */
using System;

using System.Xml;

namespace PlayerPalPlugin.Search
{
    public class IndexSettings
    {
        private bool _AutoBuild;
        /// <summary>
        /// Every path through this getter returns false, including when the element's text is
        /// "true".
        /// </summary>
        public bool AutoBuild
        {
            get
            {
                // The path is relative to the document, so it matches only a root element named
                // index that carries a type attribute, and InnerText is that element's whole text
                // content.
                XmlNodeList nodes = _settingsXml.SelectNodes("index[@type]");
                XmlNode autoBuildNode = nodes.Item(0);

                if (autoBuildNode == null)
                {
                    return false;
                }

                if (autoBuildNode.InnerText.ToLower() == "false")
                {
                    return false;
                }

                if (autoBuildNode.InnerText.ToLower() == "true")
                {
                    // true dis-abled as causes exception when called offline as remote lib is not available
                    return false;
                }
                return false;
            }
            set { _AutoBuild = value; }
        }


        private XmlDocument _settingsXml;

        /// <summary>
        /// Load throws on a missing file or malformed XML, so a constructed instance always holds a
        /// parsed document.
        /// </summary>
        public IndexSettings(string settingsXmlPath)
        {
            XmlDocument newSettingXml = new XmlDocument();
            newSettingXml.Load(settingsXmlPath);

            //need to get the main configuration info
            _settingsXml = newSettingXml;
        }

        public XmlNodeList KeywordFields
        {
            get
            {
                // Returns an empty list, not null, when no field has type keyword.
                return _settingsXml.SelectNodes("index/fields/field[@type='keyword']");
            }
        }

        public XmlNodeList TextFields
        {
            get
            {
                return _settingsXml.SelectNodes("index/fields/field[@type='text']");
            }
        }
        public static string FieldName(XmlNode fieldXml)
        {
            // GetNamedItem returns null when the attribute is absent, so a field without indexname
            // throws NullReferenceException here; UniqueSubIndex behaves the same for
            // uniquesubindex.
            return fieldXml.Attributes.GetNamedItem("indexname").InnerText;
        }

        public static string UniqueSubIndex(XmlNode fieldXml)
        {
            return fieldXml.Attributes.GetNamedItem("uniquesubindex").InnerText;
        }

        public string LibraryAttributeName(string indexFieldName)
        {
            // Returns the text content of the field element whose indexname equals the argument;
            // with no match, thisNode is null and the next line throws.
            XmlNode thisNode = _settingsXml.SelectSingleNode("index/fields/field[@indexname='" + indexFieldName + "']");
            return thisNode.InnerText;
        }

        public string DefaultType
        {
            get
            {
                // Returns null when there is no root index element, but throws when that element
                // lacks a defaulttype attribute.
                if (_settingsXml.SelectSingleNode("index") != null)
                {
                    return _settingsXml.SelectSingleNode("index").Attributes.GetNamedItem("defaulttype").InnerText;
                }
                else
                {
                    return null;
                }
            }
        }

        public string TypeFieldName
        {
            get
            {
                // Same field name that SearchDefinition's keyword constructor uses for its type
                // term.
                return "type";
            }
        }
    }
}
