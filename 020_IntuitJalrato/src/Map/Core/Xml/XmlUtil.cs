namespace Intuit.Jalrato.Map.Core.Xml
{
    using System.IO;
    using System.Xml;
    using System.Xml.Schema;

    using Intuit.Jalrato.Map.Core.ExceptionHandling;

    /// <summary>
    /// This class contains common xml related utility functions.
    /// </summary>
    internal static class XmlUtil
    {

        /// <summary>
        /// Gets the specific attribute value from a XmlNode.
        /// </summary>
        /// <param name="inNode">the XmlNode</param>
        /// <param name="inAttrName">the attribute name</param>
        /// <returns>the attribute value</returns>
        public static string GetAttribute(XmlNode inNode, string inAttrName)
        {
            string attrVal = null;

            XmlAttribute xmlAttr = inNode.Attributes[inAttrName];
            if (xmlAttr == null)
            {
                // A missing attribute yields an empty string instead of null, so callers cannot
                // tell it apart from an empty attribute.
                attrVal = "";
            }//if
            else
            {
                attrVal = xmlAttr.Value;
            }//else

            return attrVal;
        }

        /// <summary>
        /// Adds an extra root to the passed in Xml string by wrapping <c>oldXml</c> with 
        /// &lt;<c>root</c>&gt;&lt;/<c>root</c>&gt; tags. 
        /// </summary>
        /// 
        /// <param name="oldXml">The Xml in which a new root needs to be added.</param>
        /// <param name="root">The new Xml root element name.</param>
        /// 
        /// <returns>Xml with the new root added.</returns>
        public static string AddRoot(string oldXml, string root)
        {
            // The root name and the inner XML are inserted as given, without escaping; the inner
            // XML may hold several top-level elements.
            string newXml = string.Format("<{0}>\n{1}\n</{0}>", root, oldXml);
            return newXml;
        }

        public static void ValidateXmlAgainstSchema(string xmlDocString, string schemaUri, string schemaUrn, XmlSchemaValidation validateDelegate)
        {
            XmlSchemaSet schemas = new XmlSchemaSet();
            // The schema is loaded from the URI when it is added, so a bad path fails here,
            // outside the wrapped try block.
            schemas.Add(schemaUrn, schemaUri);
            ValidateXmlAgainstSchema(xmlDocString, schemas, validateDelegate);
        }

        public static void ValidateXmlAgainstSchema(string xmlDocString, string schemaDocString, XmlSchemaValidation validateDelegate)
        {
            XmlSchemaSet schemas = new XmlSchemaSet();
            XmlReader xmlReader = XmlReader.Create(new StringReader(schemaDocString));
            // A null target namespace means the schema's own targetNamespace is used.
            schemas.Add(null, xmlReader);
            ValidateXmlAgainstSchema(xmlDocString, schemas, validateDelegate);
        }

        public static void ValidateXmlAgainstSchema(string xmlDocString, XmlSchemaSet xmlSchemaSet, XmlSchemaValidation validateDelegate)
        {
            try
            {
                XmlReaderSettings settings = CreateReaderSettings(xmlSchemaSet, validateDelegate);
                StringReader stringReader = new StringReader(xmlDocString);
                using (XmlReader reader = XmlReader.Create(stringReader, settings))
                {
                    // Validation happens only as nodes are read, so the whole document must be
                    // consumed for every error to be reported.
                    while (reader.Read()) { }
                    reader.Close();
                }
            }
            catch (System.Exception ex)
            {
                MapArchitectureException.WrapNonMapException("Error in validating xml content against xsd!", ex);
                throw;
            }
        }

        private static XmlReaderSettings CreateReaderSettings(XmlSchemaSet xmlSchemaSet, XmlSchemaValidation validateDelegate)
        {
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.ValidationType = ValidationType.Schema;
            settings.Schemas = xmlSchemaSet;
            // With a handler attached, schema errors are passed to the delegate instead of thrown;
            // malformed XML still throws and is wrapped below.
            settings.ValidationEventHandler += new ValidationEventHandler(validateDelegate.Invoke);
            return settings;
        }

        public delegate void XmlSchemaValidation(object sender, ValidationEventArgs e);
    }
}
