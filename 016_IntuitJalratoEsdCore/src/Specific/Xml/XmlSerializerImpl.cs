using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace Intuit.Jalrato.Esd.Core.Specific.Xml
{
	/// <summary>
	/// Xml serialization through System.Xml.Serialization; the object passed to DoFromXml only names the type.
	/// </summary>
	public class XmlSerializerImpl : Portable.Xml.XmlSerializer
	{
		public override string DoToXml(object obj)
		{
			var namespaces = new XmlSerializerNamespaces();
			// An empty prefix mapped to an empty namespace keeps the default xsi and xsd
			// declarations off the root element.
			namespaces.Add(string.Empty, string.Empty);
			// UTF8Encoding(false) writes no byte order mark, so the returned string does not begin
			// with one.
			var settings = new XmlWriterSettings { Encoding = new UTF8Encoding(false), Indent = true };
			using (var stream = new MemoryStream())
			{
				using (var writer = XmlWriter.Create(stream, settings))
				{
					new XmlSerializer(obj.GetType()).Serialize(writer, obj, namespaces);
				}
				// The writer is disposed before ToArray, so all its output is in the stream.
				return Encoding.UTF8.GetString(stream.ToArray());
			}
		}

		public override object DoFromXml(object obj, string xml)
		{
			// DTDs are refused and no external resources are fetched.
			var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
			using (var reader = XmlReader.Create(new StringReader(xml), settings))
			{
				return new XmlSerializer(obj.GetType()).Deserialize(reader);
			}
		}
	}
}
