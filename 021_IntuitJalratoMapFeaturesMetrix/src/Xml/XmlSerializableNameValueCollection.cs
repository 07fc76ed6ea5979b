/*
 * Lets a NameValueCollection pass through XmlSerializer. Each key is written as an Entry element
 * with a name attribute and its value as text, and child elements are read back the same way.
 */
using System;
using System.Collections.Specialized;
using System.Xml.Serialization;
using System.Xml;
using System.Xml.Schema;

namespace Intuit.Jalrato.Map.Features.Metrix.Xml
{
	[Serializable]
	public class XmlSerializableNameValueCollection : NameValueCollection, System.Xml.Serialization.IXmlSerializable
	{
		#region IXmlSerializable Members

		public XmlSchema GetSchema()
		{
			return null;
		}

		public void ReadXml( XmlReader reader )
		{
			reader.MoveToContent();
			if ( reader.IsEmptyElement )
			{
				reader.Read();
				return;
			}
			while ( reader.Read() )
			{
				if ( reader.NodeType == XmlNodeType.Element )
				{
					String key = "";
					if ( reader.MoveToAttribute( "name" ) )
					{
						key = reader.Value;
						reader.MoveToElement();
					}
					reader.MoveToContent();
					// Add appends rather than replaces, so repeated names gather several values.
					// An element with no name attribute is stored under an empty key, and element
					// names are not checked.
					this.Add( key, reader.ReadString() );
				}
				else if ( reader.NodeType == XmlNodeType.EndElement )
				{
					reader.Read();
					return;
				}
			}
		}

		public void WriteXml( XmlWriter writer )
		{
			foreach ( String key in this.AllKeys )
			{
				writer.WriteStartElement( "Entry" );
				writer.WriteAttributeString( "name", key );
				// The indexer joins several values for one key with commas, so reading the XML
				// back yields a single comma-joined value for that key.
				writer.WriteString( this[ key ] );
				writer.WriteEndElement();
			}
		}

		#endregion
	}
}
