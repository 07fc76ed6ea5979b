/*
 * Converts objects to and from XML text with XmlSerializer. Output goes through a UTF-8
 * XmlTextWriter into a memory buffer, and namespace declarations are suppressed by mapping an
 * empty prefix to an empty namespace. The ToXml overloads decode the buffered bytes back into a
 * string, and ToBase64EncodedXml returns those bytes Base64-encoded instead. The FromXml overloads
 * reverse this: they encode the input string as UTF-8 and deserialize it with a reader whose
 * resolver is cleared.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace Intuit.Jalrato.Map.Features.Metrix.Xml
{
	internal static class EasyXmlSerialization
	{
		/// <summary>
		/// A null obj throws at GetType before anything is written.
		/// </summary>
		internal static string ToXml( this Object obj )
		{
			using ( MemoryStream stream = new MemoryStream() )
			using ( XmlTextWriter writer = new XmlTextWriter( stream, Encoding.UTF8 ) )
			{
				XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
				// The empty prefix mapped to an empty namespace stops the serializer from adding
				// the default xsi and xsd declarations to the root element.
				ns.Add( string.Empty, string.Empty );
				XmlSerializer serializer = new XmlSerializer( obj.GetType() );
                serializer.Serialize( writer, obj, ns );
				return Encoding.UTF8.GetString( stream.ToArray() );
			}
		}

		internal static string ToXml( this Object obj, Type[] extraTypes )
		{
			using ( MemoryStream stream = new MemoryStream() )
			using ( XmlTextWriter writer = new XmlTextWriter( stream, Encoding.UTF8 ) )
			{
				XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
				ns.Add( string.Empty, string.Empty );
				// The extraTypes array lets the serializer handle derived types that appear in
				// members declared as a base type or object.
				XmlSerializer serializer = new XmlSerializer( obj.GetType(), extraTypes );
                serializer.Serialize(writer, obj, ns);
				return Encoding.UTF8.GetString( stream.ToArray() );
			}
		}

		internal static string ToBase64EncodedXml( Object obj )
		{
			using ( MemoryStream stream = new MemoryStream() )
			using (XmlTextWriter writer = new XmlTextWriter(stream, Encoding.UTF8))
			{
				XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
				ns.Add( string.Empty, string.Empty );
				XmlSerializer serializer = new XmlSerializer( obj.GetType() );
				serializer.Serialize( writer, obj, ns );
				return Convert.ToBase64String( stream.ToArray() );
			}
		}

		internal static T FromXml<T>( string Utf8Xml )
		{
			using ( MemoryStream stream = new MemoryStream( Encoding.UTF8.GetBytes( Utf8Xml ) ) )
			using ( XmlTextReader reader = new XmlTextReader( stream ) )
			{
				// With no resolver, external DTDs and entities named in the input are not fetched.
				reader.XmlResolver = null;
				XmlSerializer serializer = new XmlSerializer( typeof( T ) );
				return ( T ) serializer.Deserialize( reader );
			}
		}

		internal static Object FromXml( Type t, string Utf8Xml )
		{
			using ( MemoryStream stream = new MemoryStream( Encoding.UTF8.GetBytes( Utf8Xml ) ) )
			using ( XmlTextReader reader = new XmlTextReader( stream ) )
			{
				reader.XmlResolver = null;
				XmlSerializer serializer = new XmlSerializer( t );
				return serializer.Deserialize( reader );
			}
		}
	}
}
