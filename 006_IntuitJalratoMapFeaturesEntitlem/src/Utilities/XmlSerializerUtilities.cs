using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.Security.Cryptography;
using System.Globalization;
using System.Runtime.CompilerServices;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Common.Utilities
{
    /// <summary>
    /// This class provieds a helper methods to serialize and deserialize xml file using XmlSerializer.
    /// </summary>
    public abstract class XmlSerializerUtilities
    {
        /// <summary>
        /// Can't instantiate this class.  All public methods are static.
        /// </summary>
        private XmlSerializerUtilities()
        {
        }

        /// <summary>
        /// Deserializes a string containing XML using the XmlSerializer class.
        /// </summary>
        /// <param name="inputValue">The input value as a string of XML</param>
        /// <param name="inputType">The Type that will used to instantiate the returned object type</param>
        /// <returns>An object of type specified by inputType</returns>
        public static object FromXml(string inputValue, Type inputType)
        {
            return FromXml(inputValue, inputType, null);
        }

        /// <summary>
        /// Deserializes a string containing XML using the XmlSerializer class.
        /// </summary>
        /// <param name="inputValue">The input value as a string of XML</param>
        /// <param name="inputType">The Type that will used to instantiate the returned object type</param>
        /// <param name="defaultNamespace">The default XML namespace</param>
        /// <returns>An object of type specified by inputType</returns>
        public static object FromXml(string inputValue, Type inputType, string defaultNamespace)
        {
            // A null input makes the StringReader constructor throw before any deserializing.
            StringReader stringReader = new StringReader(inputValue);

            XmlSerializer xmlSerializer = null; 
            if (defaultNamespace == null)
            {
                // Without a namespace the root element must match the type's own mapping.
                xmlSerializer = new XmlSerializer(inputType);
            }
            else
            {
                xmlSerializer = new XmlSerializer(inputType, defaultNamespace);
            }

            // Malformed XML or a type mismatch raises InvalidOperationException from the
            // serializer.
            object returnValue = xmlSerializer.Deserialize(stringReader);
            stringReader.Close();
            
            return returnValue;
        }

        /// <summary>
        /// Serializes an object to a string of XML using the XmlSerializer class.
        /// </summary>
        /// <param name="toSerialize">An object to serialize</param>
        /// <returns>A string of XML containing the serialized values of the object</returns>
        public static string ToXml(object toSerialize)
        {
            string returnValue = string.Empty;

            // Invariant culture keeps the output the same whatever the user's regional settings.
            using (StringWriter stringWriter = new StringWriter(CultureInfo.InvariantCulture))
            {
                // The runtime type is used, so a derived object serializes with its own members; a
                // null object throws here.
                XmlSerializer serializer = new XmlSerializer(toSerialize.GetType());

                // Mapping the empty prefix to the empty namespace stops the serializer from adding
                // the xsi and xsd namespace declarations to the root element.
                XmlSerializerNamespaces emptyNamepsace = new XmlSerializerNamespaces();
                emptyNamepsace.Add("", "");
                                
                serializer.Serialize(stringWriter, toSerialize, emptyNamepsace);

                returnValue = stringWriter.ToString();
            }
            
            return returnValue;
        }

        /// <summary>
        /// Serializes an object to a string of XML using the XmlSerializer class.
        /// </summary>
        /// <param name="toSerialize">An object to serialize</param>
        /// <param name="writer">The writer to write the XML result to</param>
        public static void ToXml(object toSerialize, TextWriter writer)
        {
            // The caller owns the writer; it is neither flushed nor closed here.
            XmlSerializer serializer = new XmlSerializer(toSerialize.GetType());

            XmlSerializerNamespaces emptyNamepsace = new XmlSerializerNamespaces();
            emptyNamepsace.Add("", "");
                                
            serializer.Serialize(writer, toSerialize, emptyNamepsace);
        }
    }

	/// <summary>
	/// Xml utility class. This class is essentially a place to put static methods.
	/// </summary>
	public class XmlUtilities
	{
		/// <summary>
		/// handle xml chars
		/// </summary>
		/// <param name="str">string to be escaped</param>
		/// <returns>the escaped string</returns>
		public static string XmlString(string str)
		{
			StringBuilder output = new StringBuilder();		
			// WriteString escapes markup characters such as ampersand and angle brackets, so the
			// result can be placed inside element text.
			XmlTextWriter xml = new XmlTextWriter( new StringWriter( output ) );
			xml.WriteString( str );
			// Flushing before reading ensures all escaped text has reached the builder.
			xml.Flush();
			xml.Close();
			return output.ToString();
		}
	}
}
