namespace Intuit.Jalrato.Map.Features.EntitlementClient.Api.Messaging.Gateway
{
	using System.Xml.Serialization;

	/// <remarks/>
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.w3.org/2000/09/xmldsig#", IncludeInSchema=false), System.Runtime.InteropServices.ComVisible( false )]
	public enum ItemsChoiceType1
	{

		/// <remarks/>
		X509IssuerSerial,
    
		/// <remarks/>
		X509Certificate,

		/// <remarks/>
		X509SubjectName,
    
		/// <remarks/>
		X509SKI,
    
		/// <remarks/>
		X509CRL,

		/// <remarks/>
		[System.Xml.Serialization.XmlEnumAttribute("##any:")]
		Item,
	}
}
