/*
 * Builds the API_SetFieldProperties request, whose property elements get their names at run time.
 * The serializer writes fid and the base fields but skips properties. ToXml then serializes the
 * object, loads the result into an XmlDocument and appends one element per NameValuePair under the
 * root.
 */
using System.Xml;

using Intuit.Jalrato.Map.Core.Tracing;

namespace Intuit.Jalrato.Map.Core.Transport.QuickBase
{
    internal class NameValuePair
    {
        public string name;
        public string theValue;

        public NameValuePair ()
        {
        }

        public NameValuePair (string name, string theValue)
        {
            this.name = name;
            this.theValue = theValue;
        }
    }

	///<summary>
	///	QuickBase API_SetFieldProperties command input.
	///</summary>
    [System.Xml.Serialization.XmlRoot("qdbapi")]
	internal class SetFieldPropertiesInput: CommonApiInput
	{
        /// <summary>
        /// The serializer skips this; ToXml writes each pair as an element named after the pair's
        /// name.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public NameValuePair[] properties;
        public int fid;

        public SetFieldPropertiesInput(): base("API_SetFieldProperties")
		{
			CoreTraceSource.Instance.Enter ();
			CoreTraceSource.Instance.Exit ();
		}

        public SetFieldPropertiesInput(
            string ticket,
            string dbid,
            NameValuePair[] properties,
            int fid
        ): base("API_SetFieldProperties", ticket, dbid)
		{
			CoreTraceSource.Instance.Enter ("ticket information hidden for security reasons, dbid={0}, properties={1}, fid={2}", dbid, properties, fid);
            this.properties = properties;
            this.fid = fid;
			CoreTraceSource.Instance.Exit ();
		}

        public string ToXml()
        {
            string xml = QuickBaseClient.ConvertObjectToXml(this, true);

            // load our string into an XmlDocument so we can work on it easily
            XmlDocument document = new XmlDocument();
            document.LoadXml(xml);

            // create a node for each property and add it to the main node
            foreach (NameValuePair property in this.properties)
            {
                // The name must be a valid XML name or CreateElement throws; InnerText escapes the
                // value, and duplicate names produce repeated elements placed after the serialized
                // fields.
                XmlElement recordsElement = document.CreateElement(property.name);
                recordsElement.InnerText = property.theValue;
                document.DocumentElement.AppendChild(recordsElement);
            }

            return document.OuterXml;
        }
	}
}
