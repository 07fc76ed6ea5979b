using System;
using System.IO;
using System.Xml;
using System.Xml.Schema;


/*this class provides the XML Schema validation
    Usage
 * xmlDocString - xml document as a string
 * schemaDocString - xsd for thata Xml document as a string
*/
namespace Intuit.Jalrato.Map.Core.Xml
{
    /// <summary>
    /// Keeps the result and message of the last validation; an instance is not meant to run two
    /// validations at once, since the callback writes shared fields.
    /// </summary>
    public class XmlSchemaValidator
    {        
        private bool isValidXml = true;
        /// <summary>
        /// Only the most recent message is kept; each callback overwrites the one before.
        /// </summary>
        private string validationError = ""; 

        public XmlSchemaValidator()
        {
            
        }

        public string ValidationError
        {

            get {  return validationError; }
            set { validationError = value; }
        }

        public bool IsValidXml
        {
            get { return isValidXml;}
        }
        /// <summary>
        /// Called for warnings as well as errors, so a warning alone also marks the document
        /// invalid.
        /// </summary>
        private void ValidationCallBack(object sender, ValidationEventArgs args)
        {
            isValidXml = false;
            ValidationError = args.Message;
        }

        #region Xml Validation By Schema
        
        /// <summary>
        /// create setting for validation, including the callback function
        /// </summary>
        /// <param name="xmlSchemaSet">Schema that will be used for validation</param>
        /// <returns>reader settings for validation</returns>
        private XmlReaderSettings CreateReaderSettings(XmlSchemaSet xmlSchemaSet)
        {
            XmlReaderSettings readerSettings = new XmlReaderSettings();
            readerSettings.ValidationType = ValidationType.Schema;
            readerSettings.Schemas = xmlSchemaSet;

            //add validation callback
            readerSettings.ValidationEventHandler += new ValidationEventHandler(ValidationCallBack);

            return readerSettings;

        }

        /// <summary>
        /// validate Xml againts the given Schema
        /// </summary>
        /// <param name="xmlDocString">xml document as string</param>
        /// <param name="xmlSchemaSet">Schema that will be used for validation</param>
        /// <returns>is document valid</returns>
        public bool ValidateXmlAgainstSchema(string xmlDocString, XmlSchemaSet xmlSchemaSet)
        {
            // This local hides the field; it is loaded from the field only after the reader
            // finishes.
            bool isValidXml = true; 

            // A null or empty document fails at once without touching the schema set, and
            // IsValidXml keeps its earlier value.
            if ((xmlDocString == null) || (xmlDocString.Length < 1))
            {
                ValidationError = "Xml document is empty! ";
                return false;
            }
            // Reset so that a result from an earlier call does not carry over into this one.
            this.isValidXml = true;
            try
            {
                XmlReaderSettings xmlReaderSettings = CreateReaderSettings(xmlSchemaSet);
                
                StringReader sr = new StringReader(xmlDocString);
                using (XmlReader reader = XmlReader.Create(sr, xmlReaderSettings))
                {
                    // The document has to be read through for the callback to see every node.
                    while (reader.Read()) {
                        //just read  intil the end 
                        //any errors will be validationEventHandler
                    }
                    reader.Close(); 
                }
                isValidXml = this.isValidXml;
            }
            catch (Exception e)
            {
                // A parse or schema-load error is reported through ValidationError, not thrown.
                ValidationError = e.Message;
                return false; 
            }
            return isValidXml;
        }
    
        /// <summary>
        /// Validate Xml against schema 
        /// </summary>
        /// <param name="xmlDocString">xml as string</param>
        /// <param name="schemaDocString">schema as string</param>
        /// <returns>is document valid</returns>
        public bool ValidateXmlAgainstSchema(string xmlDocString, string schemaDocString)
        {
           // The schema string is parsed here, outside the try block of the overload it calls, so
           // a bad schema throws to the caller.
           XmlSchemaSet schemaSet = new XmlSchemaSet();
           XmlReader reader = XmlReader.Create(new StringReader(schemaDocString));
           schemaSet.Add(null, reader);
           return ValidateXmlAgainstSchema(xmlDocString, schemaSet);
           
        }

        /// <summary>
        /// Validate xml against schema defined by Uri and Urn  
        /// </summary>
        /// <param name="xmlDocString">xml as string</param>
        /// <param name="schemaUrn">Schema Urn</param>
        /// <param name="schemaUri">Schema Uri</param>
        /// <returns>is document valid</returns>
        public bool ValidateXmlAgainstSchema(string xmlDocString, string schemaUrn, string schemaUri)
        {
            // Argument order is urn then uri, the reverse of the static XmlUtil overload.
            XmlSchemaSet schemaSet = new XmlSchemaSet();

            //xml document does not specify namespace and Schema target namespace is net set
            schemaSet.Add(schemaUrn, schemaUri);

            return ValidateXmlAgainstSchema(xmlDocString, schemaSet);
         }
        #endregion

    }
}
