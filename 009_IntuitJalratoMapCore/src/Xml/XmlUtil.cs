using System.Xml.Schema;
using System.Xml;
using System.IO;
using System;
using System.Xml.XPath;
using Intuit.Jalrato.Map.Core.ExceptionHandling;

namespace Intuit.Jalrato.Map.Core.Xml
{
    /// <summary>
    /// Static XSD validation helpers; the caller's delegate receives every validation message.
    /// </summary>
    public static class XmlUtil
    {
        public delegate void XmlSchemaValidation(object sender, ValidationEventArgs e);
        
        /// <summary>
        /// Returns an xml attribute requested from an xml node.
        /// </summary>
        /// <param name="inNode">An xml node element.</param>
        /// <param name="inAttrName">The requested attribute.</param>
        /// <returns>The value contained within the attribute.</returns>
        public static string GetAttribute(XmlNode inNode, string inAttrName)
        {
            string attr = null;
            // A missing attribute gives an empty string, never null.
            XmlAttribute attrObj = inNode.Attributes[inAttrName];
            if (attrObj == null)
                attr = "";
            else
                attr = attrObj.Value;
            return attr;
        }

        /// <summary>
        /// Wraps xml content in a root element.
        /// </summary>
        /// <param name="oldXml">The xml content to wrap.</param>
        /// <param name="root">The name of the root element.</param>
        /// <returns>The wrapped xml.</returns>
        public static string AddRoot(string oldXml, string root)
        {
            // The root name and content are put in as given, with no escaping, and are joined by
            // newlines.
            string newXml = string.Format("<{0}>\n{1}\n</{0}>", root, oldXml);
            return newXml;
        }
       

        #region Xml XSD validation
        
        /// <summary>
        /// Schema loaded from a URI under the given target namespace; a namespace mismatch with the
        /// document can stop its elements from being validated.
        /// </summary>
        public static void ValidateXmlAgainstSchema(string xmlDocString, string schemaUri, string schemaUrn, XmlSchemaValidation validateDelegate)
        {
            XmlSchemaSet schemaSet = new XmlSchemaSet();

            //xml document does not specify namespace and Schema target namespace is net set
            schemaSet.Add(schemaUrn, schemaUri); 

            ValidateXmlAgainstSchema(xmlDocString, schemaSet, validateDelegate);
        }
        
        /// <summary>
        /// The schema text's own target namespace is used because null is passed.
        /// </summary>
        public static void ValidateXmlAgainstSchema(string xmlDocString, string schemaDocString, XmlSchemaValidation validateDelegate)
        {
            XmlSchemaSet schemaSet = new XmlSchemaSet();
            XmlReader reader = XmlReader.Create(new StringReader(schemaDocString));
            schemaSet.Add(null, reader);
            
            ValidateXmlAgainstSchema(xmlDocString, schemaSet, validateDelegate);

        }

        /// <summary>
        /// Validation problems go to the delegate, so this returns normally for invalid but
        /// well-formed XML; only read or parse errors throw.
        /// </summary>
        public static void ValidateXmlAgainstSchema(string xmlDocString, XmlSchemaSet xmlSchemaSet, XmlSchemaValidation validateDelegate)
        {
            try
            {
                XmlReaderSettings xmlReaderSettings = CreateReaderSettings(xmlSchemaSet, validateDelegate);

                StringReader sr = new StringReader(xmlDocString);
                using (XmlReader reader = XmlReader.Create(sr, xmlReaderSettings))
                {
                    // Validation happens only as the reader moves forward, so the whole document
                    // has to be read through.
                    while (reader.Read())
                    {
                        //just read  intil the end 
                        //any errors will be validationEventHandler
                    }
                    reader.Close();
                }
            }
            catch (Exception e)
            {
                // The original exception is rethrown afterwards with its stack kept; the wrap call
                // is made first.
                MapArchitectureException.WrapNonMapException("Error in validating xml content against xsd!", e);
                throw;
            }
        }
        private static XmlReaderSettings CreateReaderSettings(XmlSchemaSet xmlSchemaSet, XmlSchemaValidation validateDelegate)
        {
            XmlReaderSettings readerSettings = new XmlReaderSettings();
            readerSettings.ValidationType = ValidationType.Schema;
            readerSettings.Schemas = xmlSchemaSet;

            //add validation callback
            readerSettings.ValidationEventHandler += new ValidationEventHandler(validateDelegate);

            return readerSettings;

        }
        #endregion

    }
}
