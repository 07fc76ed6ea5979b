namespace Intuit.Jalrato.Map.Core.Xml
{
    using System;
    using System.IO;
    using System.Xml;
    using System.Xml.Schema;

    /// <summary>
    /// A reusable class that performs xml validation against a XSD.
    /// </summary>
	internal class XmlSchemaValidator
	{
        /// <summary>
        /// Set to true at the start of each validation run and cleared when a schema error or
        /// warning is reported.
        /// </summary>
        private bool isValidXml = true;
        private string validationError = "";

        /// <summary>
		/// Default constructor
		/// </summary>
		public XmlSchemaValidator()
		{
		}

        /// <summary>
        /// Gets or sets the validation error message.
        /// </summary>
        public string ValidationError
        {
            get { return this.validationError; }
            set { this.validationError = value; }
        }

        /// <summary>
        /// Gets if the xml is valid against the Xsd.
        /// </summary>
        public bool IsValidXml
        {
            get { return this.isValidXml; }
        }

        /// <summary>
        /// This is the callback method for the .net xml validation event.
        /// If the validation passes, this method will not be executed.
        /// </summary>
        /// <param name="sender">The reader raising the event.</param>
        /// <param name="args">The validation event details.</param>
        private void ValidationCallBack(object sender, ValidationEventArgs args)
        {
            // Called for each schema error or warning; only the last message is kept.
            this.isValidXml = false;
            this.ValidationError = args.Message;
        }

        /// <summary>
        /// Creates settings that will be used to validate input xml
        /// and the attach callback functions.
        /// </summary>
        /// <param name="xmlSchemaSet">The schemas to validate against.</param>
        /// <returns>The reader settings.</returns>
        private XmlReaderSettings CreateReaderSettings(XmlSchemaSet xmlSchemaSet)
        {
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.ValidationType = ValidationType.Schema;
            settings.Schemas = xmlSchemaSet;
            settings.ValidationEventHandler += new ValidationEventHandler(this.ValidationCallBack);
            return settings;
        }

        /// <summary>
        /// This method performs an xml validation against a schema.
        /// </summary>
        /// <param name="xmlDocString">Xml document to be validated (as a string).</param>
        /// <param name="xmlSchemaSet">An XmlSchemaSet that contains the XSD to validate against.</param>
        /// <returns>False if the document is empty or could not be read; otherwise true.</returns>
        public bool ValidateXmlAgainstSchema(string xmlDocString, XmlSchemaSet xmlSchemaSet)
        {
            // Never changes, so a document that parses but breaks the schema still returns true;
            // check IsValidXml for the schema result.
            bool xmlIsValid = true;
            
            // Null or empty input is rejected before reading, without touching IsValidXml.
            if ((null == xmlDocString) || (xmlDocString.Length < 1))
            {
                this.ValidationError = "Xml document is empty! ";
                return false;
            }

            this.isValidXml = true;
            try
            {
                XmlReaderSettings settings = this.CreateReaderSettings(xmlSchemaSet);
                StringReader stringReader = new StringReader(xmlDocString);
                using (XmlReader reader = XmlReader.Create(stringReader, settings))
                {
                    // Reading to the end drives the validation; stopping early would skip later
                    // errors.
                    while (reader.Read()) { }
                    reader.Close();
                }
            }
            catch(Exception ex)
            {
                // Parse errors end up here because the callback only receives schema events;
                // IsValidXml stays unchanged in that case.
                this.ValidationError = ex.Message;
                return false;
            }
            return xmlIsValid;
        }
        
        /// <summary>
        /// This method performs an xml validation against a schema.
        /// </summary>
        /// <param name="xmlDocString">Xml document to be validated </param>
        /// <param name="schemaDocString">Xsd in string form</param>
        /// <returns>False if the document is empty or could not be read; otherwise true.</returns>
        public bool ValidateXmlAgainstSchema(string xmlDocString, string schemaDocString)
        {
            XmlSchemaSet xmlSchemaSet = new XmlSchemaSet();
            // The schema string is parsed outside the try block, so a malformed schema throws
            // instead of returning false.
            XmlReader xmlReader = XmlReader.Create(new StringReader(schemaDocString));  
            xmlSchemaSet.Add(null, xmlReader);
            return this.ValidateXmlAgainstSchema(xmlDocString, xmlSchemaSet);
        }

        /// <summary>
        /// This method performs an xml validation against a schema.
        /// </summary>
        /// <param name="xmlDocString">Xml document to be validated </param>
        /// <param name="schemaUrn">Urn contained in Xsd</param>
        /// <param name="schemaUri">File path of Xsd</param>
        /// <returns>False if the document is empty or could not be read; otherwise true.</returns>
        public bool ValidateXmlAgainstSchema(string xmlDocString, string schemaUrn, string schemaUri)
        {
            XmlSchemaSet xmlSchemaSet = new XmlSchemaSet();
            // Adding by URI loads and compiles the XSD file now; a missing file throws to the
            // caller.
            xmlSchemaSet.Add(schemaUrn, schemaUri);
            return this.ValidateXmlAgainstSchema(xmlDocString, xmlSchemaSet);
        }
	}
}
