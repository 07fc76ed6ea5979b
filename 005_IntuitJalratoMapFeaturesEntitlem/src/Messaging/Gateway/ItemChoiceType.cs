/*
 * Choice enum for XML Signature key data; XmlSerializer maps Item to any element through "##any:",
 * and IncludeInSchema=false keeps the enum out of generated schemas.
 */
namespace Intuit.Jalrato.Map.Features.EntitlementClient.Api.Messaging.Gateway
{
	using System.Xml.Serialization;

	/// <remarks/>
	[System.Xml.Serialization.XmlTypeAttribute( Namespace = "http://www.w3.org/2000/09/xmldsig#", IncludeInSchema = false ), System.Runtime.InteropServices.ComVisible( false )]
	public enum ItemChoiceType
	{
		PGPKeyID,
		PGPKeyPacket,
		[System.Xml.Serialization.XmlEnumAttribute( "##any:" )]
		Item,
	}
}
